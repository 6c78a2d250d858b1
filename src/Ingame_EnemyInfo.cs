/*
 * Fills and animates an in-game info panel for the current opponent, either a monster or another
 * player. _Awake binds the labels, bars, status grid and the six-slot item box by child path, and
 * the two Setup methods then write name, level, health, weapon mastery, wounds and items into
 * them. PlaytDamageEffect shows health before a hit and then lowers it with a fading red bar.
 * AppearUI and DisappearUI slide the panel in and out, with a flag that keeps AppearUI from
 * running twice while shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using BlackSurvival.Model;

public class Ingame_EnemyInfo : Ingame_Panel<Ingame_EnemyInfo>
{
	Transform InfoUI;

	Transform transEnemyInfoBG;
	UILabel lbEnemyName;
	UILabel lbEnemyLevel;
	UILabel lbEnemyFamiliarity;
	UISprite sprFamiliarityGrade;

	UISprite sprHealthGreenBar;
	UISprite sprHealthRedBar;
	UILabel lbHealth;

	ItemBox itemBox;
	EnemyStatusGrid statusGrid;
    UISprite statusGridBg;

	public GameObject prefabStatus;

	bool isAppearedUI_EnemyInfo;

	/// <summary>
	/// Six fixed UI slots, each with an icon texture, a placeholder sprite, a random-drop sprite
	/// and a name label; count is the next free slot for AddItem.
	/// </summary>
	class ItemBox
	{
		int count;

		UITexture[] itemTextureList = new UITexture[6];
		UISprite[] itemSpriteList = new UISprite[6];
		UISprite[] randomSpriteList = new UISprite[6];
		UILabel[] itemNameList = new UILabel[6];

		public ItemBox(Transform boxRoot)
		{
			for (int i = 0; i < 6; i ++)
			{
				// Slot paths use a two-digit zero-padded index, so slot 3 binds
				// "Itembox_03/Texture".
				itemTextureList[i] = GameUtil.Bind<UITexture>(boxRoot, string.Format("Itembox_{0}/Texture", i.ToString().PadLeft(2, '0')));
				itemSpriteList[i] = GameUtil.Bind<UISprite>(boxRoot, string.Format("Itembox_{0}/Sprite", i.ToString().PadLeft(2, '0')));
				randomSpriteList[i] = GameUtil.Bind<UISprite>(boxRoot, string.Format("Itembox_{0}/Spr_Rand", i.ToString().PadLeft(2, '0')));
				itemNameList[i] = GameUtil.Bind<UILabel>(boxRoot, string.Format("Itembox_{0}/Label", i.ToString().PadLeft(2, '0')));
			
				// Japanese names get tighter letter spacing and a smaller font.
				if (LocalizationDB.language == SupportLanguage.Japanese)
				{
					itemNameList[i].spacingX = -2;
					itemNameList[i].fontSize = 14;
				}
			}
		}

		public int Count { get { return count; } }

		public void SetItem(int index, int itemCode)
		{
            // Indexes of six or more return before count is bumped, so once six slots are filled
            // further AddItem calls are dropped and count stays at 6.
            if (index >= itemTextureList.Length)
            {
				return;
			}

			// An item code of zero marks a random drop and shows the random sprite instead of an
			// icon and name.
			if (itemCode != 0)
			{
				itemTextureList[index].mainTexture = GameDB.item.GetIconTexture(itemCode);
				itemNameList[index].text = StringUtil.GetAddedFirstNewLine(GameDB.item.Find(itemCode).GetDicItemColorName(), 14);
			}
			else
			{
				randomSpriteList[index].alpha = 1;
			}

			// Any filled slot hides its half-alpha placeholder from SetDefaultItemIcon.
			itemSpriteList[index].alpha = 0;
			count++;
		}

		public void AddItem(int itemCode)
		{
			SetItem(count, itemCode);
		}

		public void Reset()
		{
			// Clears every slot and sets count back to zero so AddItem starts again at slot 0.
			count = 0;
			for (int i = 0; i < 6; i++)
			{
				itemTextureList[i].gameObject.SetActive(true);
				itemTextureList[i].mainTexture = null;
                itemSpriteList[i].alpha = 0;
                randomSpriteList[i].alpha = 0;
                itemNameList[i].text = string.Empty;
			}
		}

        /// <summary>
        /// Used for players, where each slot stands for one equipment type: every slot starts as a
        /// faint placeholder until SetItem fills it.
        /// </summary>
        public void SetDefaultItemIcon()
        {
            Reset();
            for (int i = 0; i < 6; i++)
            {
                itemSpriteList[i].alpha = 0.5f;
            }
        }
	}

	protected override void _Awake()
	{
		InfoUI = this.transform;

		transEnemyInfoBG = InfoUI.FindChild("Spr_MainBG");
		lbEnemyName = transEnemyInfoBG.FindChild("Obj_EnemyInfo_Status/Obj_Name/Label_Name").GetComponent<UILabel>();
		lbEnemyLevel = transEnemyInfoBG.FindChild("Obj_EnemyInfo_Status/Obj_Level/Label_Level").GetComponent<UILabel>();
        lbEnemyFamiliarity = transEnemyInfoBG.FindChild("Obj_EnemyInfo_Status/Obj_Familiarity/Label_Type").GetComponent<UILabel>();
        sprFamiliarityGrade = transEnemyInfoBG.FindChild("Obj_EnemyInfo_Status/Obj_Familiarity/Mastery_Mark").GetComponent<UISprite>();

		sprHealthGreenBar = transEnemyInfoBG.FindChild("Obj_EnemyInfo_Status/Obj_Health/HealthResult").GetComponent<UISprite>();
		sprHealthRedBar = transEnemyInfoBG.FindChild("Obj_EnemyInfo_Status/Obj_Health/Health").GetComponent<UISprite>();
		lbHealth = transEnemyInfoBG.FindChild("Obj_EnemyInfo_Status/Obj_Health/Label_Point").GetComponent<UILabel>();

        // The status grid gets the prefab only after it is bound here, so prefabStatus must be set
        // before _Awake runs.
        statusGrid = transEnemyInfoBG.Bind<EnemyStatusGrid>("StatusGrid");
        statusGridBg = transEnemyInfoBG.Bind<UISprite>("StatusGridBg");
        statusGrid.Init(prefabStatus);

		itemBox = new ItemBox(transEnemyInfoBG.FindChild("Obj_ItemBox"));
	}

    /// <summary>
    /// Monster levels and attack types are fixed by monster class; a class outside 1 to 7 sets
    /// neither, and if the class is not found, name, health and wounds are left as they were.
    /// </summary>
    public void SetupMonster(MonsterInfomation monsterInfo)
    {
		var monster = GameDB.monster.FindClass(monsterInfo.monsterClass);
        if (monster != null)
        {
            SetupEnemyNickName(monster.GetName());
			SetupEnemyHealth(monsterInfo.health, monsterInfo.maxHealth);
			SetupEnemyWounds(null);

			switch (monsterInfo.monsterClass)
			{
				case 1: SetupEnemyLevel("2"); SetupEnemyFamiliarity("부리"); break;
				case 2: SetupEnemyLevel("2"); SetupEnemyFamiliarity("이빨"); break;
				case 3: SetupEnemyLevel("4"); SetupEnemyFamiliarity("이빨"); break;
				case 4: SetupEnemyLevel("6"); SetupEnemyFamiliarity("주먹"); break;
				case 5: SetupEnemyLevel("10"); SetupEnemyFamiliarity("발톱"); break;
				case 6: SetupEnemyLevel("15"); SetupEnemyFamiliarity("찌르기"); break;
				case 7: SetupEnemyLevel("18"); SetupEnemyFamiliarity("총"); break;
			}
        }

		// Listed drops fill slots from 0 in order and random drops follow as code 0, so three
		// listed drops plus two random fill slots 0 to 4.
		itemBox.Reset();
		int defaultCount = 0;

        for (int i = 0; i < monsterInfo.dropItemInfo.monsterDropItems.Count; i++)
        {
			itemBox.AddItem(monsterInfo.dropItemInfo.monsterDropItems[i].item);
		}

        while (defaultCount < monsterInfo.dropItemInfo.monsterRandomDropCount)
        {
            ++defaultCount;
            itemBox.AddItem(0);
        }
    }

	public void SetupEnemy(EnemyInfomation _Enemy)
    {
		SetupEnemyNickName(_Enemy.userNickname);
        SetupEnemyHealth(_Enemy.health, _Enemy.maxHealth);
        SetupEnemyFamiliarity((WeaponType)_Enemy.weaponType, _Enemy.familiarity);
		SetupEnemyLevel(_Enemy.FieldCharacterLevel.ToString());
		SetupEnemyWounds(_Enemy.woundedTypes);

		// Equipment goes to slots by item type, not by list order, so slots with nothing equipped
		// keep their placeholder.
		itemBox.SetDefaultItemIcon();

		if (_Enemy.equipments != null)
		{
			List<FieldItem> itemInfoList = _Enemy.equipments.GetAllItems();

			for (int index = 0; index < itemInfoList.Count; ++index)
			{
				SetEnemyEquipment(itemInfoList[index]);
			}
		}
    }

	/// <summary>
	/// Shows health as it was before the hit, capped at max, and then the coroutine lowers it after
	/// the delay; with health 0 the bar goes straight to empty.
	/// </summary>
	public void PlaytDamageEffect(float health, float maxhealth, float damage, float delay = 0f)
    {
        if (health == 0)
        {
            SetupEnemyHealth(0f, maxhealth);
        }
        else
        {
            SetupEnemyHealth(Mathf.Min(maxhealth, health + damage), maxhealth);
        }

        StartCoroutine(DamageEffect(health, maxhealth, damage, delay));
    }

    private IEnumerator DamageEffect(float health, float maxhealth, float damage, float delay = 0f)
    {
        // With health 30, damage 20 and max 100, beforeHpAmount is 0.5 and currentHpAmount is 0.3.
        float beforeHpAmount = ((float)(health + damage)) / maxhealth;
        if (health == 0f)
        {
            beforeHpAmount = 0f;
        }

        float currentHpAmount = ((float)health) / maxhealth;

        yield return new WaitForSeconds(delay);

        // This call sets the green bar to the new health and hides the red bar, so the red bar is
        // shown again just after it.
        SetupEnemyHealth(health, maxhealth);

        sprHealthRedBar.fillAmount = beforeHpAmount;
        sprHealthRedBar.alpha = 1f;

        float duration = 1f;
        // duration is used as the Lerp factor, so the red bar starts at the old fill when it is 1
        // and reaches the new fill when it hits 0, about one second later.
        while (duration > 0f)
        {
            sprHealthRedBar.fillAmount = Mathf.Lerp(currentHpAmount, beforeHpAmount, duration);
            duration -= Time.deltaTime;
            yield return null;
        }
    }

    private void SetupEnemyNickName(string _Nick)
    {
        lbEnemyName.text = _Nick;
    }

    private void SetupEnemyLevel(string _Level)
    {
        lbEnemyLevel.text = _Level;
    }

    /// <summary>
    /// Monster overload: the key is passed through LocalizationDB and the mastery mark is hidden.
    /// </summary>
    private void SetupEnemyFamiliarity(string _AttackType)
    {
        lbEnemyFamiliarity.text = LocalizationDB.Dynamic(_AttackType);
        sprFamiliarityGrade.gameObject.SetActive(false);
    }
    private void SetupEnemyHealthProgress(float health, float maxhealth)
    {
        if (health == 0)
        {
            sprHealthGreenBar.fillAmount = 0f;
        }
        else
        {
            // Any health above zero shows at least a tenth of the bar; 50 of 100 gives 0.1 + 0.9 ×
            // 0.5 = 0.55.
            sprHealthGreenBar.fillAmount = Mathf.Lerp(0.1f, 1f, (float)health / (float)maxhealth);
        }
        sprHealthGreenBar.alpha = 1f;
        sprHealthRedBar.alpha = 0f;
    }

    private void SetupEnemyHealth(float health, float maxhealth)
    {
        SetupEnemyHealthProgress(health, maxhealth);
        // Values are cast to int, so 49.7 shows as 49.
        lbHealth.text = string.Format("{0} / {1}", (int)health, (int)maxhealth);
    }

    private void SetupEnemyFamiliarity(WeaponType weaponType, float familiarity)
    {
        lbEnemyFamiliarity.text = weaponType.GetName();
        sprFamiliarityGrade.gameObject.SetActive(true);

        // Mastery marks go by band: below 90 is 00, 90 up to 109 is 01, up to 139 is 02, up to 179
        // is 03, and the rest is 04; for example, 120 gives 02.
        if (familiarity < 90)
        {
            sprFamiliarityGrade.spriteName = "Ingame_Status_Mastery_00";
        }
        else if (familiarity < 109)
        {
            sprFamiliarityGrade.spriteName = "Ingame_Status_Mastery_01";
        }
        else if (familiarity < 139)
        {
            sprFamiliarityGrade.spriteName = "Ingame_Status_Mastery_02";
        }
        else if (familiarity < 179)
        {
            sprFamiliarityGrade.spriteName = "Ingame_Status_Mastery_03";
        }
        else
        {
            sprFamiliarityGrade.spriteName = "Ingame_Status_Mastery_04";
        }
    }

    private void SetupEnemyWounds(List<WoundType> wounds)
    {
        // With no wounds the grid is cleared and its background hidden.
        if (wounds == null || wounds.Count <= 0)
        {
            statusGridBg.alpha = 0f;
            statusGrid.Reset();
            return;
        }

        statusGridBg.alpha = 0.625f;

        var statusList = new List<EnemyStatus>();
        for (int i = 0; i < wounds.Count; i++)
        {
            // Each wound becomes a Wound status carrying the wound enum as an int.
            statusList.Add(new EnemyStatus { statusType = EnemyStatusType.Wound, value = (int)wounds[i] });
        }

        statusGrid.SetStatus(statusList);
    }

	private void SetEnemyEquipment(FieldItem _Item)
	{
        SetEnemyEquipment(_Item.ItemData.itemType, _Item.item);
	}

    /// <summary>
    /// Types other than weapon, the four protector types and trinket place nothing.
    /// </summary>
    private void SetEnemyEquipment(BlackSurvival.Model.ItemType type, int _Item)
    {
        switch (type)
        {
            case ItemType.WEAPON:
                itemBox.SetItem(0, _Item);
                break;
            case ItemType.HEAD_PROTECTOR:
                itemBox.SetItem(1, _Item);
                break;
            case ItemType.CHEST_PROTECTOR:
                itemBox.SetItem(2, _Item);
                break;
            case ItemType.ARM_PROTECTOR:
                itemBox.SetItem(3, _Item);
                break;
            case ItemType.LEG_PROTECTOR:
                itemBox.SetItem(4, _Item);
                break;
            case ItemType.TRINKET:
                itemBox.SetItem(5, _Item);
                break;
        }
    }

	public void AppearUI()
	{
		// The flag stops a second call from resetting positions and replaying the slide while the
		// panel is shown.
		if (isAppearedUI_EnemyInfo) return;
		if (uiPanel.alpha == 0)	SetUIAlpha(1);

		isAppearedUI_EnemyInfo = true;
		// Both positions are reset before the tween, so the background always slides from the same
		// start.
		transEnemyInfoBG.localPosition = GlobalConfig.posV2_EnemyInfo_BG;
        InfoUI.transform.localPosition = GlobalConfig.posV2_Init;
		AppearInfoBG();	
	}

	void SetUIAlpha(int alpha)
	{
		uiPanel.alpha = alpha;
	}

	void AppearInfoBG()
	{
		// The background slides to local x 270 over 0.1 seconds.
		transEnemyInfoBG.DOLocalMoveX(270, 0.1f);
	}

	public void DisappearUI()
	{
		// Clearing the flag lets the next AppearUI reset positions and slide in again.
		isAppearedUI_EnemyInfo = false;
		// The whole panel slides to local x 540 over 0.3 seconds, and AppearUI later moves it back
		// to its start position.
		InfoUI.DOLocalMoveX(540, 0.3f);
	}
}
