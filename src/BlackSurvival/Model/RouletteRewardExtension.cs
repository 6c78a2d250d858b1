/*
 * Maps each RouletteRewardType to a lobby sprite name for display; the UI then loads the icon by
 * that string.
 */
using BlackSurvival.Model;
using UnityEngine;

namespace BlackSurvival.Model
{
	public static class RouletteRewardExtension
	{
		/// <summary>
		/// NONE still gets an icon; only values outside the listed cases fall through to the
		/// default.
		/// </summary>
		public static string GetSpriteName(this RouletteRewardType rouletteRewardType)
		{
			RouletteRewardType rouletteRewardType2 = rouletteRewardType;
			switch (rouletteRewardType2)
			{
			case RouletteRewardType.NONE:
				return "Lobby_StartOpt_Icon_item";
			case RouletteRewardType.OFFENSIVE_SUPPLY_BOX:
				return "Lobby_Shop_StartOpt_Icon__Abox";
			case RouletteRewardType.DEFFENSIVE_SUPPLY_BOX:
				return "Lobby_Shop_StartOpt_Icon__Dbox";
			case RouletteRewardType.ICE_BOX:
				return "Lobby_Shop_StartOpt_Icon__Ibox";
			case RouletteRewardType.LIGHT_LUNCH_BOX:
				return "Lobby_Shop_StartOpt_Icon__Lunch";
			case RouletteRewardType.GEM:
				return "Lobby_Shop_Item_GMIP002";
			case RouletteRewardType.GOLD:
				return "Lobby_Shop_Item_GDGM002";
			// An unlisted type returns an empty string, not null, so callers must treat an empty
			// name as "no sprite".
			default:
				return string.Empty;
			}
		}
	}
}
