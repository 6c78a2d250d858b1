/*
 * Offers a starting weapon when opened. The player's familiarity for each weapon type is ranked to
 * find the best two, each shown with an item's name, icon and base offence, next to a no-weapon
 * option. Picking one sends the weapon type through the socket and closes the panel, and closing
 * it otherwise falls back to no weapon. A runner-up below 81 hides its slot and shifts the others.
 */
using BlackSurvival.Model;
using UnityEngine;

public class Ingame_StartEquip : Ingame_Panel<Ingame_StartEquip> {

	private WeaponType firstWeapon;
	private WeaponType secondWeapon;            // 둘째로 숙련도가 좋은 무기. 81 미만의 숙련도는 NONE

	private bool isSelected;
	/// <summary>
	/// isOpen is set on open and cleared by the first selection, so each opening sends at most one
	/// choice.
	/// </summary>
	private bool isOpen;

	public Ingame_StartEquip() : base() {}

	public void OnClickFirst(GameObject obj) {
		Select(firstWeapon);
	}

	public void OnClickSecond() {
		Select(secondWeapon);
	}

	public void OnClickNon() {
		Select(WeaponType.NONE);
	}

	private void Select(WeaponType weaponType) {
        // Clearing isOpen before close() means the OnClosed fallback, or any repeated click, finds
        // it false and sends nothing.
        if (isOpen) {
			isOpen = false;
			Ingame_Socket.Instance.TakeStartEquip(weaponType);
			close();
		}
	}

	protected override void _Awake () {
		SetOption(Options.Closable);
	}

	private void SetRecommendUI(GameObject selecter, WeaponType weaponType, float familiarity, string textFormet) {
		ItemData itemData;
		// Each weapon type maps to one fixed item id whose data fills the slot; any other type,
		// NONE included, logs an error and leaves the slot's labels and icon untouched.
		switch (weaponType) {
			case WeaponType.BLADE:
				itemData = GameDB.item.Find(8326);
				break;
			case WeaponType.BOW:
				itemData = GameDB.item.Find(8323);
				break;
			case WeaponType.BLUNT:
				itemData = GameDB.item.Find(8325);
				break;
			case WeaponType.GUN:
				itemData = GameDB.item.Find(8324);
				break;
			case WeaponType.STAB:
				itemData = GameDB.item.Find(8327);
				break;
			case WeaponType.PUNCH:
				itemData = GameDB.item.Find(8321);
				break;
			case WeaponType.THROW:
				itemData = GameDB.item.Find(8322);
				break;
			default:
				ArchLogger.Error("[Ingame_StartEquip] WeaponType Error ");
				return;
		}

		string FamiliarityText = string.Format(textFormet, weaponType.GetName(), familiarity);
		string weaponText = string.Format("{0}\n{1} {2}", itemData.GetItemName(), weaponType.GetName(), itemData.baseOffence);

		GameUtil.Bind<UILabel>(selecter.transform, "Spr_Recommend/Label_Recommend").text = FamiliarityText;
		GameUtil.Bind<UILabel>(selecter.transform, "Label_ItemText").text = weaponText;
		selecter.GetComponentInChildren<UITexture>().mainTexture = itemData.GetIconTexture();
	}

	protected override void OnOpen () {
		isOpen = true;

		GameObject firstSelecter = GameUtil.Bind<Transform>(transform, "SelectUI/Select_1").gameObject;
		GameObject secondSelecter = GameUtil.Bind<Transform>(transform, "SelectUI/Select_2").gameObject;
		GameObject noneSelecter = GameUtil.Bind<Transform>(transform, "SelectUI/Select_Non").gameObject;

		float firstFamiliarity = 0f;
		float secondFamiliarity = 0f;
		// Walks types 1 through 7, skipping BLADE_STAB, and keeps the top two familiarities;
		// strict comparisons keep the earlier type on a tie. For 60, 90, 85 in order, 60 is first,
		// is pushed to second by 90, then replaced by 85.
		for (int i = 1; i < 8; i++) {
			var weaponType = (WeaponType)i;
			if (weaponType == WeaponType.BLADE_STAB) continue;
			float familiarity = Ingame.inst.player.GetFamiliarity(weaponType);
			if (firstFamiliarity < familiarity) {
				secondFamiliarity = firstFamiliarity;
				secondWeapon = firstWeapon;
				firstFamiliarity = familiarity;
				firstWeapon = weaponType;
			} else if (secondFamiliarity < familiarity) {
				secondFamiliarity = familiarity;
				secondWeapon = weaponType;
			}
		}

		if (secondFamiliarity < 81) {
			secondWeapon = WeaponType.NONE;
		}

		SetRecommendUI(firstSelecter, firstWeapon, firstFamiliarity, LocalizationDB.Dynamic("{0} 숙련도 [dd5817]{1} 최선의 선택![-]"));

		if (secondWeapon != WeaponType.NONE) {
			SetRecommendUI(secondSelecter, secondWeapon, secondFamiliarity, LocalizationDB.Dynamic("{0} 숙련도 [cc9e00]{1} 나쁘지 않아요.[-]"));
		} else {
			secondSelecter.SetActive(false);
			// With the second slot hidden, the first slot moves 105 units right and the none slot
			// is placed 210 units right of the first's new position.
			firstSelecter.transform.localPosition = new Vector3(firstSelecter.transform.localPosition.x + 105f, firstSelecter.transform.localPosition.y, firstSelecter.transform.localPosition.z);
			noneSelecter.transform.localPosition = new Vector3(firstSelecter.transform.localPosition.x + 170f + 40f, firstSelecter.transform.localPosition.y, firstSelecter.transform.localPosition.z);
		}
	}

	protected override void OnClosed () {
		OnClickNon();
	}

}
