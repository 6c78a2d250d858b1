/*
 * Status effect from JSON with type, stack, duration and an isDuration flag. GetIconSprite maps
 * the type to a sprite name through a fixed table. GetName, GetDesc and GetDesc_Add pass the
 * type's numeric value to the matching LocalizationDB lookups, so all text comes from the
 * localization tables.
 */
using Newtonsoft.Json;

namespace BlackSurvival.Model
{
	public class StatusEffect
	{
		public string GetIconSprite()
		{
			// Only the listed types have an icon. Any other type returns an empty string, which
			// callers should treat as "no icon".
			switch (this.statusEffectType)
			{
			case StatusEffectType.Misfortune:
				return "Ingame_Abil_Icon_Char_024";
			case StatusEffectType.Stigma:
				return "Ingame_Abil_Icon_Char_044";
			case StatusEffectType.Judgement:
				return "Ingame_Abil_Icon_Char_045";
			case StatusEffectType.Unfair_Bargain:
				return "Ingame_Abil_Icon_Char_049";
			case StatusEffectType.Bare_Hands:
				return "StatusEffect_Icon_5";
			case StatusEffectType.Burn:
				return "ItemSkillIcon_28";
			case StatusEffectType.Alma:
				return "StatusEffect_Icon_8";
			case StatusEffectType.LegShot:
				return "StatusEffect_Icon_10";
			case StatusEffectType.Hunting_Trap:
				return "StatusEffect_Icon_11";
			case StatusEffectType.Arteriotomy:
				return "Ingame_Abil_Icon_Char_023";
			case StatusEffectType.Avoid_My_Trap:
				return "StatusEffect_Icon_13";
			case StatusEffectType.Duende:
				return "StatusEffect_Icon_9";
			default:
				return string.Empty;
			}
		}

		public string GetName()
		{
			// Passes the enum's integer value, so reordering or renumbering StatusEffectType
			// changes which text is shown.
			return LocalizationDB.StatusEffectName((int)this.statusEffectType);
		}

		public string GetDesc()
		{
			return LocalizationDB.StatusEffectDesc((int)this.statusEffectType);
		}

		public string GetDesc_Add()
		{
			return LocalizationDB.StatusEffectDescAdd((int)this.statusEffectType);
		}

		[JsonProperty("set")]
		public StatusEffectType statusEffectType;

		[JsonProperty("stk")]
		public int stack;

		[JsonProperty("gdf")]
		public float duration;

		[JsonProperty("usd")]
		public bool isDuration;
	}
}
