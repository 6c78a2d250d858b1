/*
 * Drives the main in-game HUD panel: health and stamina bars, the exp bar and level, attack,
 * defense and familiarity labels, inventory slots, the field and combat command buttons, the match
 * timer, the debuff message and the skill buttons. _Awake binds child widgets by path through the
 * Init methods, and OnInit fills them from the current player when a field character already
 * exists. OnInit also subscribes handlers to the shared event manager, and _OnDestroy removes
 * them. Health and stamina each use two stacked progress bars: one snaps to the new value and the
 * other eases toward it through coroutines that restart themselves. Exp changes are queued and
 * played one at a time, and battle start and end swap the field buttons for the combat buttons,
 * whose clicks go out as socket requests.
 */
using UnityEngine;
using System;
using BlackSurvival.Model;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class Ingame_Basic : Ingame_Panel<Ingame_Basic> 
{
	public const int MAX_INDICATABLE_WOUND_COUNT = 3;
	#region Member

	#region **** DEBUFF MESSAGE ****

	private UIWidget debuffMsg;
	private UILabel debuffMsgLabel;
	/// <summary>
	/// Type of the message that SetDebuffMsg last set, including None. The removal handlers hide
	/// the message only when the ending effect maps to this same type.
	/// </summary>
	private DebuffType lastEffect;
	/// <summary>
	/// Priority flag. While it is FieldDebuff, status-effect activations are ignored, so a field
	/// message such as burn cannot be replaced by a slow or bleeding message.
	/// </summary>
	private DebuffStatus debuffStatus;

	private enum DebuffStatus
	{
		None,
		Debuff,
		FieldDebuff
	}

	/// <summary>
	/// Must run after the widget tree and Ingame.inst exist, which is why _Awake calls it. OnInit
	/// adds DisableRestButton and EnableRestButton to the same field-status events, so both the
	/// message handler and the rest-button handler fire for each field status.
	/// </summary>
	private void InitDebuffEffect()
	{
		debuffMsg = GameUtil.Bind<UIWidget>(this.transform, "DebuffMsg");
		debuffMsgLabel = GameUtil.Bind<UILabel>(debuffMsg.transform, "Label");

		Ingame.inst.eventManager.OnStatusEffectActivated += CheckDebugEffect;
		Ingame.inst.eventManager.OnStatusEffectDeactivated += RemoveDebufMsg;

		Ingame.inst.eventManager.OnFieldStatusActivated += CheckFieldDebugEffect;
		Ingame.inst.eventManager.OnFieldStatusDeactivated += RemoveFieldDebufMsg;
	}

	/// <summary>
	/// Example: LegShot arriving with no field debuff sets the status to Debuff and shows the slow
	/// message. The same event during an active burn returns at once and leaves the burn message
	/// shown.
	/// </summary>
	private void CheckDebugEffect(StatusEffect statusEffectStatus)
	{
		if (debuffStatus == DebuffStatus.FieldDebuff)
			return;

		debuffStatus = DebuffStatus.Debuff;

		DebuffType type = GetDebuffType(statusEffectStatus.statusEffectType);

		// Effects with no message here leave the message shown and its state alone.
		if (type == DebuffType.None)
			return;
		SetDebuffMsg(type);
	}

	/// <summary>
	/// Field statuses always take over. BURN maps to FieldBurn and shows its message. Any other
	/// field status maps to None, which resets the status and hides whatever message is up,
	/// including a status-effect message.
	/// </summary>
	private void CheckFieldDebugEffect(FieldStatusNoti fieldStatusNoti)
	{
		debuffStatus = DebuffStatus.FieldDebuff;

		DebuffType type = GetDebuffType(fieldStatusNoti.fieldStatusSet.statusType);

		if (type == DebuffType.None)
			debuffStatus = DebuffStatus.None;
		SetDebuffMsg(type);
	}

	/// <summary>
	/// Only the status-effect mapping is compared. For example, Arteriotomy ending while the slow
	/// message shows leaves that message alone. debuffStatus is not reset here, so it stays Debuff
	/// after the message hides.
	/// </summary>
	private void RemoveDebufMsg(StatusEffectType statusEffectStatus)
	{
		if (lastEffect == GetDebuffType(statusEffectStatus))
		{
			SetDebuffLabel(null);
			lastEffect = DebuffType.None;
		}
	}

	/// <summary>
	/// Unlike the status-effect removal, a match here also clears debuffStatus, so later status
	/// effects can show their messages again.
	/// </summary>
	private void RemoveFieldDebufMsg(FieldStatusNoti fieldStatusNoti)
	{
		if (lastEffect == GetDebuffType(fieldStatusNoti.fieldStatusSet.statusType))
		{
			SetDebuffLabel(null);
			lastEffect = DebuffType.None;
			debuffStatus = DebuffStatus.None;
		}
	}

	private void SetDebuffMsg(DebuffType debuff)
	{
		// Recorded before the switch, so a None request also overwrites the last effect; a later
		// removal event then matches only effects that map to None.
		lastEffect = debuff;
		switch (debuff)
		{
			case DebuffType.Slow:
				SetDebuffLabel("둔화에 걸려 탐색 속도가 느려졌습니다.");
				break;
			case DebuffType.Bleeding:
				SetDebuffLabel("출혈에 걸려 행동 당 피해를 입습니다.");
				break;
			case DebuffType.FieldBurn:
				SetDebuffLabel("방화로 인해 행동 당 피해를 받습니다");
				debuffStatus = DebuffStatus.FieldDebuff;
				break;
			default:
				SetDebuffLabel(null);
				debuffStatus = DebuffStatus.None;
				break;
		}
	}

	/// <summary>
	/// A null text fades the message out; the label keeps its old text while hidden. Non-null text
	/// goes through the dynamic localization lookup before it is shown.
	/// </summary>
	private void SetDebuffLabel(string text)
	{
		if (text != null)
		{
			debuffMsgLabel.text = LocalizationDB.Dynamic(text);
			SetDebufMsgAlpha(1f);
		}
		else
		{
			SetDebufMsgAlpha(0f);
		}
	}

	private void SetDebufMsgAlpha(float alpha)
	{
		// Fades the message object to the target alpha over 0.5 seconds and plays once, so
		// repeated calls restart the fade toward the new alpha.
		EffectControl.Play_Alpha(debuffMsg.gameObject, 0.5f, alpha, UITweener.Style.Once, null, null);
	}

	/// <summary>
	/// Only LegShot and Arteriotomy have messages; every other status effect maps to None, which
	/// the activation handler ignores.
	/// </summary>
	private DebuffType GetDebuffType(StatusEffectType statusEffectType)
	{
		switch (statusEffectType)
		{
			case StatusEffectType.LegShot:
				return DebuffType.Slow;
			case StatusEffectType.Arteriotomy:
				return DebuffType.Bleeding;
			default:
				return DebuffType.None;
		}
	}

	private DebuffType GetDebuffType(FieldStatusType fieldStatusType)
	{
		switch (fieldStatusType)
		{
			case FieldStatusType.BURN:
				return DebuffType.FieldBurn;
		}
		return DebuffType.None;
	}

	private enum DebuffType
	{
		None,
		Slow,
		Bleeding,
		FieldBurn
	}

	#endregion

	#region **** INVENTORY POOL ****
	#region Have Item	
	private UIWidget InfoInventory;
	private TweenAlpha InfoInventoryTween;
	private GameObject InvenBoxLock;
	/// <summary>
	/// One view per physical slot, six in all. Index i here pairs with InventoryItems[i] and
	/// inven_slot[i].
	/// </summary>
	private BasicInventoryInfo[] InventoryInfo;
	/// <summary>
	/// Per-slot markers that are turned on when the slot holds an item and off when it is empty.
	/// </summary>
	private GameObject[] inven_slot;


	/// <summary>
	/// The item model behind the slots, allocated by initInventoryItems with the player's capacity.
	/// Both a null entry and an entry with item code 0 count as empty.
	/// </summary>
	private FieldItem[] InventoryItems;

	/// <summary>
	/// A struct kept in an array. Calls such as InventoryInfo[i].SetItemInfo mutate the element in
	/// place; calling them on a local copy would update CurrentItem only in that copy, and later
	/// checks would still see the old value.
	/// </summary>
	private struct BasicInventoryInfo
	{
		UITexture Icon;
		UILabel Name;
		UILabel Point;
		GameObject Lock;
		GameObject broken_mark;
		/// <summary>
		/// Item code currently shown, with 0 meaning empty. ChangeItemIcon compares against it to
		/// avoid reloading the same icon texture.
		/// </summary>
		int CurrentItem;

		/// <summary>
		/// Looks up child widgets by fixed names. Spr_Lock is optional and a null Lock is tolerated
		/// by the lock methods; the other children must exist. The view starts empty with no lock
		/// or broken mark.
		/// </summary>
		public BasicInventoryInfo(GameObject _Target)
		{
			Icon = _Target.transform.FindChild("Tx_Icon").GetComponent<UITexture>();
			Name = _Target.transform.FindChild("Label_Name").GetComponent<UILabel>();
			Point = _Target.transform.FindChild("Label_Point").GetComponent<UILabel>();
			broken_mark = _Target.transform.FindChild("BrokenMark").gameObject;
			if (_Target.transform.FindChild("Spr_Lock"))
			{
				Lock = _Target.transform.FindChild("Spr_Lock").gameObject;
			}
			else
			{
				Lock = null;
			}
			CurrentItem = 0;
			Name.text = string.Empty;
			Point.text = string.Empty;
			Icon.mainTexture = null;

			SetLockMark(false);
			SetBrokenMark(false);
		}

		public void SetLockMark(bool flag)
		{
			if (Lock != null)
			{
				Lock.SetActive(flag);
			}
		}
		public void SetEmptyInven()
		{
			if (Lock != null)
			{
				Lock.SetActive(false);
			}
			Icon.mainTexture = null;
			Name.text = string.Empty;
			Point.text = string.Empty;
		}

		/// <summary>
		/// A null item or item code 0 clears the slot. ChangeItemIcon runs first and updates
		/// CurrentItem, so the branch below tests the new item, not the previous one.
		/// </summary>
		public void SetItemInfo(FieldItem _ItemInfo)
		{
			int	code = (_ItemInfo != null) ? _ItemInfo.item : 0;
			ChangeItemIcon(code);

			if (CurrentItem == 0)
			{
				Name.text = string.Empty;
				Point.text = string.Empty;

				SetBrokenMark(false);
			}
			else
			{
				Name.text = _ItemInfo.GetFieldCompleteName();
				Point.text = _ItemInfo.GetFieldCompletePoint();

				// Shows the broken mark only for an item flagged as almost broken; the empty
				// branch always clears it.
				SetBrokenMark(_ItemInfo.weaponAlmostBroken);
			}
		}

		public void SetBrokenMark(bool isEnabled)
		{
			broken_mark.SetActive(isEnabled);
		}

		/// <summary>
		/// A different code loads and enables its icon. The same code keeps the current texture,
		/// and code 0 clears and hides the icon.
		/// </summary>
		void ChangeItemIcon(int _Item)
		{
			if (_Item == 0)
			{
				CurrentItem = 0;
				Icon.mainTexture = null;
				Icon.enabled = false;
			}
			else
			{
				if (CurrentItem != _Item)
				{
					CurrentItem = _Item;
					Icon.mainTexture = GameDB.item.GetIconTexture(CurrentItem);
					Icon.enabled = true;
				}
			}
		}

		public bool IsHaveItem()
		{
			if (CurrentItem == 0)
			{
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Slot count actually used by the loops over InventoryItems. The default of 5 is replaced by
	/// the capacity passed to initInventoryItems.
	/// </summary>
	private int maxInventoryCount = 5;

	/// <summary>
	/// The paths are built as Inven_0 plus the 1-based index, so indexes 1 to 6 give Inven_01 to
	/// Inven_06. Views come from InvenScroll and markers from InvenSlots. All markers are hidden at
	/// the end.
	/// </summary>
	private void InitInventory()
	{
		InfoInventory = trBasicPanel.FindChild("Inventory").GetComponent<UIWidget>();
		InfoInventoryTween = trBasicPanel.FindChild("Inventory").GetComponent<TweenAlpha>();
		InvenBoxLock = trBasicPanel.FindChild("Inventory/InvenSlots/Inven_06/Spr_BoxLock").gameObject;

		InventoryInfo = new BasicInventoryInfo[6];
		for (int loopPos = 0; loopPos < InventoryInfo.Length; loopPos++)
		{
			InventoryInfo[loopPos] = new BasicInventoryInfo(trBasicPanel.FindChild(string.Format("Inventory/InvenScroll/Inven_0{0}", loopPos + 1)).gameObject);
		}

		inven_slot = new GameObject[6];
		for (int loopPos = 0; loopPos < inven_slot.Length; loopPos++)
		{
			inven_slot[loopPos] = trBasicPanel.FindChild(string.Format("Inventory/InvenSlots/Inven_0{0}/Spr_InvenFull", loopPos + 1)).gameObject;
		}

		ClearInvenSlot();
	}

	/// <summary>
	/// Returns the first slot whose item code equals the argument, or null if none does. Null
	/// entries are logged and skipped. InventoryItems must already be allocated.
	/// </summary>
	public FieldItem GetSelectItem(int _Item)
	{
		for (int LoopPos = 0; LoopPos < InventoryItems.Length; LoopPos++)
		{
			if (InventoryItems[LoopPos] == null)
			{
				ArchLogger.Error("[Ingame_Basic.GetSelectItem] Item is null");
				continue;
			}
			if (InventoryItems[LoopPos].item == _Item)
			{
				return InventoryItems[LoopPos];
			}
		}
		return null;
	}


	/// <summary>
	/// The loop does not stop at a match, so this returns the last matching index. For example,
	/// with codes [7, 3, 7] a search for 7 returns 2, and a search for 9 returns -1.
	/// </summary>
	public int	GetSelectItemNumber(int _Item)
	{
		int ret = -1;
		for (int LoopPos = 0; LoopPos < InventoryItems.Length; LoopPos++)
		{
			if (InventoryItems[LoopPos] == null)
				continue;

			if (InventoryItems[LoopPos].item == _Item)
			{
				ret = LoopPos;
			}
		}

		return ret;
	}
	/// <summary>
	/// The item behind the slot last clicked in OnClickHaveItem, handed to the item popup.
	/// </summary>
	private FieldItem SelectedHaveItem;

	#endregion
	#endregion

	#region **** BASIC PANEL ****
	private UITexture Profile_image;
	private UIPanel BasicPanel;
	private Transform trBasicPanel;
	#endregion

	#region **** COMMAND ****
	private UIWidget InfoCommand;
	/// <summary>
	/// These public references are reassigned by InitCommand during _Awake, replacing anything set
	/// in the inspector.
	/// </summary>
	public GameObject objChat;
	public GameObject objAlive;
	public GameObject objLeftTime;
	public ButtonCoolDownControl moveButtonCoolDown;

	private GameObject BtnChat;
	private GameObject BtnAliveList;
	private GameObject SearchObj;

	private UISprite remember_box;
	private UILabel remember_count_label;
	#endregion

	#region **** CHARACTER STATUS ****
	private UIWidget InfoStatus;
	private TweenAlpha InfoStatusTween;

	private UITexture myCharacter;
	private UIProgressBar ExpProgress;
	private UILabel lbAttackValue;
	private UILabel lbDefenseValue;
	private	UILabel	lbFamiliarityType;
	private	UILabel	lbFamiliarityValue;
	private UISprite sprMasteryMark;

	private UILabel lbLevel;
	private UILabel lbHealthValue;
	private UILabel lbStaminaValue;
	private UISprite sprHealthBar;
	private UISprite sprStaminaBar;
	private UIProgressBar HealthProgress;
	private UIProgressBar StaminaProgress;
	private UIProgressBar HealthResultProgress;
	private UIProgressBar StaminaResultProgress;
	private float CurrentHealthPoint = 0f;
	private float CurrentStaminaPoint = 0f;
	private float totalMaxHealthPoint = 100f;
	private float MaxStaminaPoint = 100f;
	/// <summary>
	/// Highest level seen. SetLevel only raises it, and PlayExp reads it to decide whether a full
	/// exp bar wraps to empty or stays full.
	/// </summary>
	private int CharacterLevel = 0;

	/// <summary>
	/// Stored as truncated integers so RemoveStimulant can subtract from the last shown values.
	/// </summary>
	private int CharTotalAttack = 0;
	private int CharTotalDefense = 0;

	private CharacterSpecialtyData PassiveSpecialty = null;
	private CharacterSpecialtyData FieldSpecialty = null;
	private CharacterSpecialtyData CombatSpecialty = null;
	private	CharacterSpecialtyData	potential = null;

	private string PassiveSkillName = string.Empty;
	private string FieldSkillName = string.Empty;

	/// <summary>
	/// Each health and stamina object is itself the front progress bar. It holds a Result bar that
	/// trails changes and a sprite overlay that SetHealth and SetStamina show or hide to flash the
	/// change.
	/// </summary>
	private void InitStatus()
	{
		InfoStatus = trBasicPanel.FindChild("CharacterStatus").GetComponent<UIWidget>();
		InfoStatusTween = trBasicPanel.FindChild("CharacterStatus").GetComponent<TweenAlpha>();

		myCharacter = trBasicPanel.FindChild("CharacterStatus/ProfileObject/Spr_Profile").GetComponent<UITexture>();
		lbLevel = trBasicPanel.FindChild("CharacterStatus/LevelObject/Label_Level").GetComponent<UILabel>();
		ExpProgress = trBasicPanel.FindChild("CharacterStatus/ExpObject").GetComponent<UIProgressBar>();
		lbAttackValue = trBasicPanel.FindChild("CharacterStatus/Label_AtkPoint").GetComponent<UILabel>();
		lbDefenseValue = trBasicPanel.FindChild("CharacterStatus/Label_DfnPoint").GetComponent<UILabel>();
		lbFamiliarityType = trBasicPanel.FindChild("CharacterStatus/SkillBox/Label_Type").GetComponent<UILabel>();
		lbFamiliarityValue = trBasicPanel.FindChild("CharacterStatus/SkillBox/Label_Point").GetComponent<UILabel>();

		lbHealthValue = trBasicPanel.FindChild("CharacterStatus/HealthObject/Label_Point").GetComponent<UILabel>();
		lbStaminaValue = trBasicPanel.FindChild("CharacterStatus/StaminaObject/Label_Point").GetComponent<UILabel>();


		sprHealthBar = trBasicPanel.FindChild("CharacterStatus/HealthObject/Health").GetComponent<UISprite>();
		sprStaminaBar = trBasicPanel.FindChild("CharacterStatus/StaminaObject/Stamina").GetComponent<UISprite>();

		HealthProgress = trBasicPanel.FindChild("CharacterStatus/HealthObject").GetComponent<UIProgressBar>();
		StaminaProgress = trBasicPanel.FindChild("CharacterStatus/StaminaObject").GetComponent<UIProgressBar>();

		HealthResultProgress = trBasicPanel.FindChild("CharacterStatus/HealthObject/HealthResult").GetComponent<UIProgressBar>();
		StaminaResultProgress = trBasicPanel.FindChild("CharacterStatus/StaminaObject/StaminaResult").GetComponent<UIProgressBar>();

		sprMasteryMark = GameUtil.Bind<UISprite>(trBasicPanel, "CharacterStatus/SkillBox/Mastery_Mark");
	}
	#endregion

	private FPSDisplay fpsChecker;
	private UISprite sirenIcon;

	private SkillEffectManager skillEffectManager;
	#endregion
	#region MonoBehaviourInstance
	/// <summary>
	/// True while PlayExpAnimation is draining the queue. SetExpPercent checks it so that only one
	/// runner exists at a time.
	/// </summary>
	private bool isPlayingExp = false;
	/// <summary>
	/// Pending PlayExp animations in arrival order, so several quick exp updates play one after
	/// another instead of fighting over the bar.
	/// </summary>
	Queue<IEnumerator> expAnimations = new Queue<IEnumerator>();

	private float temp = 0f;

	/// <summary>
	/// Target fill fraction for health. The delayed bar coroutines read it after waiting a frame,
	/// so they use the newest target rather than the one that started them.
	/// </summary>
	private float fHpPercent;
	/// <summary>
	/// Health from the previous update, used to tell whether the change is big enough to flash. A
	/// value of 0 or less means unset and is reseeded from the player's ability.
	/// </summary>
	private float beforeHealthPoint = 0;
	bool isChangeHp = false;

	/// <summary>
	/// Set when a new health move begins and cleared one frame later by the delay coroutine. Any
	/// easing chain that begins a step while it is set ends, so a new move replaces an older one.
	/// </summary>
	private bool HpBarMovingNow = false;
	private float HpBarCurrent = 0f;

	private float StBarCurrent = 0;

	private float TempHpCurrent = 0;
	private float TempStCurrent = 0;
	float fStaminaPercent;
	float beforeStaminaPoint = 0;
	bool isChangeST = false;
	private bool StBarMovingNow = false;


	/// <summary>
	/// In Unity, yielding a nested IEnumerator runs it to completion before resuming, so each
	/// PlayExp finishes before the next is dequeued. The count is rechecked each pass, so
	/// animations queued meanwhile are played too.
	/// </summary>
	private IEnumerator PlayExpAnimation()
	{
		ArchLogger.Debug("[Ingame_Basic.PlayExpAnimation]");

		isPlayingExp = true;
		while (expAnimations.Count > 0)
		{
			IEnumerator playExp = expAnimations.Dequeue();
			yield return playExp;
		}
		isPlayingExp = false;
	}

	private void OnDisable()
	{
		// Disabling stops the runner, so the next exp update starts a new one on the queue left.
		isPlayingExp = false;
	}

	/// <summary>
	/// 전달받은 Exp 의 값이 progressbar 값보다 작다면
	/// 현재의 progressbar 값을 100으로 채운 애니메이션을 보여줌
	/// </summary>
	/// <param name="exp"></param>
	/// <returns></returns>
	private IEnumerator PlayExp(float exp)
	{
		// Waits one frame before touching the bar. A SetLevel call made right after queueing, as
		// InitFieldCharacter does, therefore applies before the animation starts.
		yield return null;
		ExpProgress.ForceUpdate();
		// Each step clamps its last move to the remaining gap, so the loop ends once the bar
		// reaches the target exactly.
		while (ExpProgress.value != exp)
		{
			// A target at or above the bar fills forward by up to 0.025 per frame. Example: 0.30
			// toward 0.36 goes 0.325, 0.35, then adds the last 0.01.
			if (exp >= ExpProgress.value)
			{
				temp = (exp - ExpProgress.value);

				if (temp >= 0.025f)
				{
					ExpProgress.value += 0.025f;
				}
				else
				{
					ExpProgress.value += temp;
				}
			}
			else
			{
				// A target below the bar means a level was gained: first fill to 1 by 0.05 per
				// frame. Example: 0.90 toward 0.20 goes 0.95, then 1.0, resets to 0 and climbs to
				// 0.20.
				temp = 1f - ExpProgress.value;

				if (temp >= 0.05f)
				{
					ExpProgress.value += 0.05f;
				}
				else
				{
					ExpProgress.value = 1f;
				}

				if (CharacterLevel < 18)
				{
					// A target of 1 or more becomes 0, so a full-bar target below level 18 ends on
					// an empty bar after the wrap.
					if (exp >= 1f)
					{
						exp = 0f;
					}
					// Wrapping resets the bar, plays the level-up effect and refreshes the level
					// label from CharacterLevel, which SetLevel has already raised.
					if (ExpProgress.value >= 1f)
					{
						ExpProgress.value = 0f;
						Ingame_Panel<EffectManager>.inst.OnStartLevelUp();
						ShowCurrentLevel();
					}
				}
				else
				{
					// At level 18 or above the bar fills and stays full, so the target becomes 1
					// and the loop ends there.
					exp = 1f;
					ShowCurrentLevel();
				}
			}
			yield return null;
		}
	}

	#region HealthBar
	void SetHealthBar(float _Percent)
	{
		HealthProgress.value = _Percent;
	}

	void SetResultHealthBar(float _Percent)
	{
		HealthResultProgress.value = _Percent;
	}
	/// <summary>
	/// Flow: detect a visible change, store the new value, clamp it, update the label, then hand
	/// the fraction to MoveHealthBar, which picks the animation direction.
	/// </summary>
	public void SetHealth(float _Current, float _Max)
	{
		Debug.Log("[SetHealth]");
		// Seeds the previous value on the first update (or after health reached 0) so the first
		// comparison uses the player's current ability health instead of 0.
		if (beforeHealthPoint <= 0 && GlobalData.ModeStatus != GameMode.PLAYEND)
			beforeHealthPoint = Ingame.inst.player.ability.health;
		// A change of at least 0.1 in either direction counts. isChangeHp gates the recovery
		// effect in MoveHealthBar, and the overlay sprite is shown only for such a change.
		isChangeHp = CheckEffect(beforeHealthPoint - _Current);
		sprHealthBar.gameObject.SetActive(CheckEffect(beforeHealthPoint - _Current));
		beforeHealthPoint = _Current;
		CurrentHealthPoint = _Current;
		// Current is capped at max. When max is negative as well, current becomes 0 and max 1, so
		// the label reads 0 / 1 and the fraction is 0 instead of a negative ratio.
		if (CurrentHealthPoint > _Max)
		{
			CurrentHealthPoint = _Max;

			if (_Max < 0)
			{
				CurrentHealthPoint = 0f;
				_Max = 1f;
			}
		}

		totalMaxHealthPoint = _Max;

		lbHealthValue.text = string.Format("{0} / {1}", (int)CurrentHealthPoint, (int)totalMaxHealthPoint);
		// Example: 75 of 150 gives 0.5, which MoveHealthBar maps to the SLIGHT blood status.
		fHpPercent = (float)((float)CurrentHealthPoint / (float)totalMaxHealthPoint);

		MoveHealthBar(fHpPercent);
	}

	public float GetHealthEffectProgress()
	{
		return sprHealthBar.fillAmount;
	}

	/// <summary>
	/// Treats any change strictly between -0.1 and 0.1 as no change, so rounding noise in health or
	/// stamina does not flash the bars.
	/// </summary>
	bool CheckEffect(float amount)
	{
		if (amount < 0.1f && amount > -0.1f)
			return false;

		return true;
	}

	/// <summary>
	/// Once started, restarts itself every frame with no exit. The front bar creeps up by 0.01
	/// toward fHpPercent or snaps down to it, and the result bar creeps down by 0.01 or snaps up.
	/// </summary>
	private IEnumerator RepeatHpMoveBar()
	{
		if (fHpPercent > HealthProgress.value)
		{
			HealthProgress.value += 0.01f;
		}
		else if (fHpPercent < HealthProgress.value)
		{
			HealthProgress.value = fHpPercent;
		}
		if (fHpPercent < HealthResultProgress.value)
		{
			HealthResultProgress.value -= 0.01f;
		}
		else if (fHpPercent > HealthResultProgress.value)
		{
			HealthResultProgress.value = fHpPercent;
		}
		yield return null;

		StartCoroutine(RepeatHpMoveBar());
	}

	/// <summary>
	/// Direction is judged against the result bar. On a drop the overlay turns red, the result bar
	/// snaps down and the front bar eases after it. On a rise the overlay turns yellow, the front
	/// bar snaps up and the result bar eases up. Equal values start no movement.
	/// </summary>
	public void MoveHealthBar(float _Percent)
	{
		if (_Percent < HealthResultProgress.value)
		{
			sprHealthBar.color = new Color32(165, 46, 42, 255);
			HpBarMovingNow = true;
			StartCoroutine(IeMoveHPBarDownDelay());
		}
		else if (_Percent > HealthResultProgress.value)
		{
			sprHealthBar.color = new Color32(243, 249, 154, 255);
			HpBarMovingNow = true;
			if (isChangeHp)
				Ingame_Panel<EffectManager>.inst.OnStartSetRestHp();
			StartCoroutine(IeMoveHPBarUpDelay());
		}

		UpdateHealthBarTwinkle();

		// Fraction bands for the blood overlay: below 0.2 is CRITICAL, below 0.4 SERIOUS, below
		// 0.6 SLIGHT, below 0.8 SCRATCHED, and 0.8 or more NORMAL. Example: 0.19 is CRITICAL and
		// 0.8 is NORMAL.
		if (_Percent < 0.2f)
		{
			Ingame_Panel<BloodEffect>.inst.SetStatus(HealthStatus.CRITICAL);
		}
		else if (_Percent < 0.4f)
		{
			Ingame_Panel<BloodEffect>.inst.SetStatus(HealthStatus.SERIOUS);
		}
		else if (_Percent < 0.6f)
		{
			Ingame_Panel<BloodEffect>.inst.SetStatus(HealthStatus.SLIGHT);
		}
		else if (_Percent < 0.8f)
		{
			Ingame_Panel<BloodEffect>.inst.SetStatus(HealthStatus.SCRATCHED);
		}
		else
		{
			Ingame_Panel<BloodEffect>.inst.SetStatus(HealthStatus.NORMAL);
		}
	}

	/// <summary>
	/// Reads health from the player rather than from the values SetHealth received. Above 20
	/// percent of max it sets a steady color and stops the tween; at 20 percent or below it
	/// restarts the blink. Example: 30 of 200 is 0.15, so it blinks.
	/// </summary>
	private void UpdateHealthBarTwinkle()
	{
		float maxHp = Ingame.inst.player.GetMaxHealth();
		float currentHp = Ingame.inst.player.GetHealth();

		// A max of zero or less returns before the division, leaving the tween as it was.
		if (Ingame.inst.player.GetMaxHealth() <= 0f)
		{
			return;
		}

		TweenColor tween = HealthResultProgress.GetComponent<TweenColor>();

		if (currentHp / maxHp > 0.2f)
		{
			tween.value = new Color32(156, 239, 136, 255);
			tween.enabled = false;
		}
		else
		{
			tween.enabled = true;
			tween.ResetToBeginning();
			tween.PlayForward();
		}
	}

	/// <summary>
	/// Uses an absolute threshold of 20 stamina rather than a ratio, and a max below 40 never
	/// blinks. Example: 15 of 100 blinks, while 15 of 30 stays steady.
	/// </summary>
	private void UpdateStaminaBarTwinkel()
	{
		float maxStamina = Ingame.inst.player.GetMaxStamina();
		float currentStamina = Ingame.inst.player.GetStamina();

		TweenColor tween = StaminaResultProgress.GetComponent<TweenColor>();

		if (currentStamina > 20f || maxStamina < 40f)
		{
			tween.value = new Color32(181, 218, 238, 255);
			tween.enabled = false;
		}
		else if (currentStamina <= 20f)
		{
			tween.enabled = true;
			tween.ResetToBeginning();
			tween.PlayForward();
		}
	}


	/// <summary>
	/// Rising health: the front bar jumps to the target, and after one frame the guard is cleared
	/// and the result bar starts easing toward whatever fHpPercent holds at that moment.
	/// </summary>
	private IEnumerator IeMoveHPBarUpDelay()
	{
		SetHealthBar(fHpPercent);
		yield return null;
		HpBarMovingNow = false;

		StartCoroutine(IeMoveHPBarUp(fHpPercent));
	}

	/// <summary>
	/// Each step runs as a new coroutine. It moves the result bar by 4 times the gap times
	/// deltaTime, so the bar slows as it nears the target. Example: a gap of 0.5 at 60 fps moves
	/// about 0.033 on the first step. A gap of 0.011 or less snaps to the target and ends the
	/// chain.
	/// </summary>
	private IEnumerator IeMoveHPBarUp(float _BarResult)
	{
		if (HpBarMovingNow)
		{ yield break; }

		HpBarCurrent = HealthResultProgress.value;

		if (_BarResult >= HpBarCurrent)
		{
			TempHpCurrent = _BarResult - HpBarCurrent;
		}
		else
		{
			TempHpCurrent = HpBarCurrent - _BarResult;
		}

		if (TempHpCurrent > 0.011f)
		{
			if (_BarResult > HpBarCurrent)
			{
				HpBarCurrent += TempHpCurrent * 4f * Time.deltaTime;
			}
			SetResultHealthBar(HpBarCurrent);
			yield return null;

			StartCoroutine(IeMoveHPBarUp(_BarResult));

		}
		else
		{
			SetResultHealthBar(_BarResult);
		}
	}

	/// <summary>
	/// Falling health: the result bar snaps down right away, and after one frame the front bar
	/// starts easing down to it.
	/// </summary>
	private IEnumerator IeMoveHPBarDownDelay()
	{
		SetResultHealthBar(fHpPercent);
		yield return null;
		HpBarMovingNow = false;

		StartCoroutine(IeMoveHPBarDown(fHpPercent));
	}

	/// <summary>
	/// Mirror of IeMoveHPBarUp acting on the front bar: the same 4-times-gap step, moving down,
	/// with the same 0.011 snap threshold.
	/// </summary>
	private IEnumerator IeMoveHPBarDown(float _BarResult)
	{
		if (HpBarMovingNow)
		{ yield break; }

		HpBarCurrent = HealthProgress.value;

		if (_BarResult >= HpBarCurrent)
		{
			TempHpCurrent = _BarResult - HpBarCurrent;
		}
		else
		{
			TempHpCurrent = HpBarCurrent - _BarResult;
		}

		if (TempHpCurrent > 0.011f)
		{
			if (HpBarCurrent > _BarResult)
			{
				HpBarCurrent -= TempHpCurrent * 4f * Time.deltaTime;
			}
			SetHealthBar(HpBarCurrent);
			yield return null;

			StartCoroutine(IeMoveHPBarDown(_BarResult));
		}
		else
		{
			SetHealthBar(_BarResult);
		}
	}
	#endregion

	#region StaminaBar
	void SetStaminaBar(float _Percent)
	{
		StaminaProgress.value = _Percent;
	}

	void SetResultStaminaBar(float _Percent)
	{
		StaminaResultProgress.value = _Percent;
	}
	/// <summary>
	/// The stored current and max keep the raw values, while only the local _Current is capped.
	/// Example: 120 of 100 shows 100 / 100, but the fraction is computed from the stored 120 and
	/// 100, giving 1.2.
	/// </summary>
	public void SetStamina(float _Current, float _Max)
	{
		CurrentStaminaPoint = _Current;
		MaxStaminaPoint = _Max;

		if (_Current > _Max)
		{
			_Current = _Max;
		}

		if (beforeStaminaPoint <= 0 && GlobalData.ModeStatus != GameMode.PLAYEND)
			beforeStaminaPoint = Ingame.inst.player.ability.stamina;
		isChangeST = CheckEffect(beforeStaminaPoint - _Current);
		// The overlay uses its own rule: any gain, or a loss of 8 or more. Example: 50 to 45 sets
		// isChangeST but leaves the overlay hidden.
		sprStaminaBar.gameObject.SetActive(CheckStaminaEffect(beforeStaminaPoint - _Current));
		beforeStaminaPoint = _Current;

		lbStaminaValue.text = string.Format("{0} / {1}", (int)_Current, (int)_Max);
		fStaminaPercent = (float)((float)CurrentStaminaPoint / (float)MaxStaminaPoint);
		MoveStaminaBar(fStaminaPercent);
	}

	/// <summary>
	/// A negative value means stamina rose. A loss counts only from 8 upward.
	/// </summary>
	bool CheckStaminaEffect(float damage)
	{
		if (damage < 0f)
			return true;

		if (damage >= 8f)
			return true;

		return false;
	}

	private IEnumerator RepeatStaminaMoveBar()
	{
		if (fStaminaPercent > StaminaProgress.value)
		{
			StaminaProgress.value -= 0.01f;
		}
		else if (fStaminaPercent < StaminaProgress.value)
		{
			StaminaProgress.value = fStaminaPercent;
		}
		if (fStaminaPercent < StaminaResultProgress.value)
		{
			StaminaResultProgress.value -= 0.01f;
		}
		else if (fStaminaPercent > StaminaResultProgress.value)
		{
			StaminaResultProgress.value = fStaminaPercent;
		}
		yield return null;

		StartCoroutine(RepeatStaminaMoveBar());
	}
	/// <summary>
	/// Same two-bar scheme as MoveHealthBar, with a blue overlay on rises and no blood-status
	/// update.
	/// </summary>
	private void MoveStaminaBar(float _Percent)
	{
		if (_Percent < StaminaResultProgress.value)
		{
			sprStaminaBar.color = new Color32(165, 46, 42, 255);
			StBarMovingNow = true;
			StartCoroutine(IeMoveSTBarDownDelay());
		}
		else if (_Percent > StaminaResultProgress.value)
		{
			sprStaminaBar.color = new Color32(182, 234, 255, 255);
			StBarMovingNow = true;
			if (isChangeST)
				Ingame_Panel<EffectManager>.inst.OnStartSetRestSt();
			StartCoroutine(IeMoveSTBarUpDelay());
		}

		UpdateStaminaBarTwinkel();
	}

	/// <summary>
	/// Unlike the health version, waits 0.2 seconds before the result bar starts easing, so stamina
	/// gains hold a visible gap slightly longer.
	/// </summary>
	private IEnumerator IeMoveSTBarUpDelay()
	{
		SetStaminaBar(fStaminaPercent);
		yield return new WaitForSeconds(0.2f);
		StBarMovingNow = false;

		StartCoroutine(IeMoveSTBarUp(fStaminaPercent));
	}

	/// <summary>
	/// Stamina copy of IeMoveHPBarUp: a 4-times-gap step per frame on the result bar, snapping once
	/// the gap is 0.011 or less.
	/// </summary>
	private IEnumerator IeMoveSTBarUp(float _BarResult)
	{
		if (StBarMovingNow)
		{ yield break; }

		StBarCurrent = StaminaResultProgress.value;

		if (_BarResult >= StBarCurrent)
		{
			TempStCurrent = _BarResult - StBarCurrent;
		}
		else
		{
			TempStCurrent = StBarCurrent - _BarResult;
		}

		if (TempStCurrent > 0.011f)
		{
			if (_BarResult > StBarCurrent)
			{
				StBarCurrent += TempStCurrent * 4f * Time.deltaTime;
			}
			SetResultStaminaBar(StBarCurrent);
			yield return null;
			StartCoroutine(IeMoveSTBarUp(_BarResult));

		}
		else
		{
			SetResultStaminaBar(_BarResult);
		}
	}

	/// <summary>
	/// Stamina copy of IeMoveHPBarDownDelay: the result bar snaps, and one frame later the front
	/// bar eases down.
	/// </summary>
	private IEnumerator IeMoveSTBarDownDelay()
	{
		SetResultStaminaBar(fStaminaPercent);
		yield return null;
		StBarMovingNow = false;

		StartCoroutine(IeMoveSTBarDown(fStaminaPercent));
	}

	/// <summary>
	/// Stamina copy of IeMoveHPBarDown: the front bar steps down until it is within 0.011 of the
	/// target.
	/// </summary>
	private IEnumerator IeMoveSTBarDown(float _BarResult)
	{
		if (StBarMovingNow)
		{ yield break; }

		StBarCurrent = StaminaProgress.value;

		if (_BarResult >= StBarCurrent)
		{
			TempStCurrent = _BarResult - StBarCurrent;
		}
		else
		{
			TempStCurrent = StBarCurrent - _BarResult;
		}

		if (TempStCurrent > 0.011f)
		{
			if (StBarCurrent > _BarResult)
			{
				StBarCurrent -= TempStCurrent * 4f * Time.deltaTime;
			}
			SetStaminaBar(StBarCurrent);
			yield return null;
			StartCoroutine(IeMoveSTBarDown(_BarResult));

		}
		else
		{
			SetStaminaBar(_BarResult);
		}
	}
	#endregion
	#endregion


	#region Alpha Setter

	public void SetAlphaBasicPanel(float _Alpha)
	{
		BasicPanel.alpha = _Alpha;
	}

	public void SetAlphaInfoCommandPanel(float _Aplha)
	{
		InfoCommand.alpha = _Aplha;
	}

	public void SetAlphaSearchCollider(float _Alpha)
	{
		SearchObj.GetComponent<UIWidget>().alpha = _Alpha;
	}

	public void SetAlphaInventory(float _Alpha)
	{
		InfoInventory.alpha = _Alpha;
	}

	public void SetAlphaCharacterStatus(float _Alpha)
	{
		InfoStatus.alpha = _Alpha;
	}

	public void SetAlphaNavigator(float _Alpha)
	{
	}

	public void SetAppearNavigator()
	{
	}

	public void SetDisappearNavigator()
	{
	}

	/// <summary>
	/// FieldCommand and CombatCommand are bound in InitFieldCommand and InitCombatCommand, so these
	/// setters only work after _Awake.
	/// </summary>
	public void SetAlphaFieldCommand(float _Alpha)
	{
		FieldCommand.GetComponent<UIWidget>().alpha = _Alpha;
	}

	public void SetAlphaCombatCommand(float _Alpha)
	{
		CombatCommand.GetComponent<UIWidget>().alpha = _Alpha;
	}
	#endregion

	#region Main Timer
	private UILabel TimeLeft;

	/// <summary>
	/// Seconds left on the locally run countdown, decremented by StartFakeTimer.
	/// </summary>
	private int fakeLeftTime;
	/// <summary>
	/// Last positive time passed to ShowTime, or 0 once it reaches zero; GetTimer returns it.
	/// </summary>
	private int realLeftTime;
	/// <summary>
	/// Started by name so StopFakeTimer can stop it with the string overload. Calling this again
	/// while a countdown runs starts a second chain, and both decrement the same field.
	/// </summary>
	public void ShowFakeTime(int leftTime)
	{
		fakeLeftTime = leftTime;
		StartCoroutine("StartFakeTimer");
	}

	public void StopFakeTimer()
	{
		StopCoroutine("StartFakeTimer");
	}

	/// <summary>
	/// Runs one tick per coroutine: show the time, wait one second, decrement, then restart itself.
	/// Example: starting at 3 shows 0:03, 0:02, 0:01, and reaching 0 hides the timer without
	/// showing 0:00.
	/// </summary>
	IEnumerator StartFakeTimer()
	{
		if (objLeftTime.activeSelf == false)
		{
			objLeftTime.SetActive(true);
		}

		if (fakeLeftTime > -1)
		{
			ShowTime(fakeLeftTime);
			yield return new WaitForSeconds(1);
			fakeLeftTime--;

			if (fakeLeftTime <= 0)
			{
				objLeftTime.SetActive(false);
				yield break;
			}

			// The countdown continues only while the game has not ended and InfoCommand is fully
			// opaque; otherwise it stops and the label keeps its last value.
			if (GlobalData.ModeStatus != GameMode.PLAYEND && InfoCommand.alpha == 1f)
			{
				StartCoroutine("StartFakeTimer");
			}
		}
	}

	/// <summary>
	/// Formats as minutes and two-digit seconds: 125 becomes 2:05. Zero or less shows 0:00 and
	/// stores 0.
	/// </summary>
	public void ShowTime(int _LeftTime)
	{
		if (_LeftTime > 0)
		{
			realLeftTime = _LeftTime;
			int nMinute = _LeftTime / 60;
			int nSecond = _LeftTime % 60;

			TimeLeft.text = string.Format("{0}:{1:00}", nMinute, nSecond);
			// Each call made with exactly 10 seconds left raises the siren event, so the same
			// value passed twice raises it twice.
			if (_LeftTime == 10)
			{

				Ingame_Panel<EventEffect>.inst.AddNewEventEffect(EventEffectType.BAN_MAP_SIREN);
			}
		}
		else
		{
			realLeftTime = 0;
			TimeLeft.text = "0:00";
		}
	}

	public int GetTimer()
	{
		return realLeftTime;
	}

	#endregion

	#region Ingame_Panel
	protected override void OnOpened()
	{
		if (MonoBehaviourInstance<PanelStatusIcon>.inst != null)
			MonoBehaviourInstance<PanelStatusIcon>.inst.Reposition();
	}

	/// <summary>
	/// Order matters: trBasicPanel must be set before the Init methods, since they all search under
	/// it. SetBtnStatusBattle tweens the command groups and needs them bound first, and
	/// InitDebuffEffect needs Ingame.inst. Also marks the game as PLAYING and binds the shared
	/// PopUpControl from the sibling PopUp object.
	/// </summary>
	protected override void _Awake()
	{
		SetOption(Options.Static);

		GlobalData.ModeStatus = GameMode.PLAYING;

		trBasicPanel = this.transform;

		BasicPanel = trBasicPanel.GetComponent<UIPanel>();

		InitCommand();
		InitInventory();
		InitActionLog();
		InitStatus();
		InitFieldCommand();
		InitCombatCommand();

		SetBtnStatusBattle();
		InitDebuffEffect();

		PopUpControl.inst = transform.parent.FindChild("PopUp").GetComponent<PopUpControl>();
		PopUpControl.inst.InitConnectObject();

		skillEffectManager = GameUtil.Bind<SkillEffectManager>(transform, "SkillEffect");
		skillEffectManager.Init();
	}

	/// <summary>
	/// The remember button sits under FieldCommand but is bound here; SetActiveFieldBtn hides it
	/// during battle.
	/// </summary>
	private void InitCommand()
	{
		InfoCommand = trBasicPanel.FindChild("InfoCommand").GetComponent<UIWidget>();

		objChat = trBasicPanel.FindChild("InfoCommand/Chat").gameObject;
		objAlive = trBasicPanel.FindChild("InfoCommand/Alive").gameObject;
		objLeftTime = trBasicPanel.FindChild("InfoCommand/LeftTime").gameObject;
		TimeLeft = trBasicPanel.FindChild("InfoCommand/LeftTime/Label_Time").GetComponent<UILabel>();

		BtnChat = trBasicPanel.FindChild("InfoCommand/Chat/Btn_Chat").gameObject;
		BtnAliveList = trBasicPanel.FindChild("InfoCommand/Alive/Btn_Alive").gameObject;
		SearchObj = trBasicPanel.FindChild("SearchCollider").gameObject;
		sirenIcon = GameUtil.Bind<UISprite>(InfoCommand.transform, "LeftTime/SrirenIcon");


		remember_box = GameUtil.Bind<UISprite>(trBasicPanel, "FieldCommand/Remember/Btn_Rm");
		remember_count_label = GameUtil.Bind<UILabel>(remember_box.transform, "Remember_Count");
	}

	public ActionLogUI actionLogUI = null;

	private void InitActionLog()
	{
		actionLogUI = transform.FindChild("ActionLog").GetComponent<ActionLogUI>();
	}

	public void SetActivePassivePanel(bool flagOn)
	{

	}

	/// <summary>
	/// Runs after _Awake. It closes popups, resets back-key handling, enables inventory rotation,
	/// greys the siren icon and disables the remember button, then restores state and subscribes to
	/// model events.
	/// </summary>
	protected override void OnInit()
	{
		Debug.LogWarning("Ingame_Basic.Start");
		Singleton<IngamePanelManager>.inst.deactiveAllPopupPanel();
		GlobalData.BackKeyStatusInScence = BackKeyStatus.NONE;
		MonoBehaviourInstance<InventoryRotate>.Instance.SetRotateStatus(true);

		sirenIcon.GrayScale(true);
		SetRememberButton(false, 0);

		// 재 접속했을 때 실행됨
		if (Ingame.inst.player.fieldCharacter != null)
		{
			if (!GlobalData.IsScenarioMode)
			{
				// The item array must be allocated with the capacity before UpdateInventory,
				// because SetItem writes into it by index.
				initInventoryItems(Ingame.inst.player.inventory.capacity);
				UpdateInventory(Ingame.inst.player.inventory);
				UpdateEquipments(Ingame.inst.player.equipments);
				InitFieldCharacter(Ingame.inst.player.fieldCharacter);

				skillEffectManager.SetCharacter(Ingame.inst.player.fieldCharacter.activeCharacterSkinType);
			}
		}

		// subscribe events
		Ingame.inst.eventManager.OnEquipmentsUpdated += UpdateEquipments;
		Ingame.inst.eventManager.OnUpdateInventory += UpdateInventory;
		Ingame.inst.eventManager.OnUpdateCharacterHealth += OnUpdateCharacterHealth;
		Ingame.inst.eventManager.OnUpdateCharacterStamina += OnUpdateCharacterStamina;
		Ingame.inst.eventManager.OnUpdateCharacterLevel += OnUpdateCharacterLevel;
		Ingame.inst.eventManager.OnUpdateCharacterExp += OnUpdateCharacterExp;
		Ingame.inst.eventManager.OnUpdateCharacterStance += UpdateCharacterStance;
		Ingame.inst.eventManager.OnUpdateBattleAbility += UpdateBattleAbility;
		Ingame.inst.eventManager.OnUpdateSkillStatus += OnUpdateSkillStatus;
		Ingame.inst.eventManager.OnChangeSkillButton += OnChangeSkillButton;
		Ingame.inst.eventManager.OnUseItem += ResultUseItem;
		Ingame.inst.eventManager.OnUpdateBattle += ReplaceAttackButtons;
		Ingame.inst.eventManager.OnUpdateEquipFamiliarity += SetFamiliarity;
		Ingame.inst.eventManager.OnFieldStatusActivated += DisableRestButton;
		Ingame.inst.eventManager.OnFieldStatusDeactivated += EnableRestButton;
	}

	/// <summary>
	/// Removes each handler that OnInit and InitDebuffEffect added, so a destroyed panel no longer
	/// receives events, and drops the profile texture reference.
	/// </summary>
	protected override void _OnDestroy()
	{
		if (Ingame.inst != null)
		{
			Ingame.inst.eventManager.OnEquipmentsUpdated -= UpdateEquipments;
			Ingame.inst.eventManager.OnUpdateInventory -= UpdateInventory;
			Ingame.inst.eventManager.OnUpdateCharacterLevel -= OnUpdateCharacterLevel;
			Ingame.inst.eventManager.OnUpdateCharacterExp -= OnUpdateCharacterExp;
			Ingame.inst.eventManager.OnUpdateCharacterHealth -= OnUpdateCharacterHealth;
			Ingame.inst.eventManager.OnUpdateCharacterStamina -= OnUpdateCharacterStamina;
			Ingame.inst.eventManager.OnUpdateCharacterStance -= UpdateCharacterStance;
			Ingame.inst.eventManager.OnUpdateBattleAbility -= UpdateBattleAbility;
			Ingame.inst.eventManager.OnUpdateSkillStatus -= OnUpdateSkillStatus;
			Ingame.inst.eventManager.OnChangeSkillButton -= OnChangeSkillButton;
			Ingame.inst.eventManager.OnUseItem -= ResultUseItem;
			Ingame.inst.eventManager.OnUpdateBattle -= ReplaceAttackButtons;
			Ingame.inst.eventManager.OnUpdateEquipFamiliarity -= SetFamiliarity;
			Ingame.inst.eventManager.OnFieldStatusActivated -= DisableRestButton;
			Ingame.inst.eventManager.OnFieldStatusDeactivated -= EnableRestButton;
			Ingame.inst.eventManager.OnStatusEffectActivated -= CheckDebugEffect;
			Ingame.inst.eventManager.OnStatusEffectDeactivated -= RemoveDebufMsg;
			Ingame.inst.eventManager.OnFieldStatusActivated -= CheckFieldDebugEffect;
			Ingame.inst.eventManager.OnFieldStatusDeactivated -= RemoveFieldDebufMsg;
		}
		myCharacter.mainTexture = null;
	}

	/// <summary>
	/// Replays the full character state through the normal update paths, with 0 passed as the
	/// change. SetExpPercent only queues an animation that waits a frame, so SetLevel takes effect
	/// before the exp bar moves.
	/// </summary>
	public void InitFieldCharacter(FieldCharacter fieldCharacter)
	{
		SetProfile(fieldCharacter.activeCharacterSkinType);
		SetExpPercent(fieldCharacter.characterAbility.exp);
		SetLevel(fieldCharacter.characterAbility.level);
		UpdateCharacterStance(fieldCharacter.characterStance);
		OnUpdateCharacterHealth(0f, fieldCharacter.characterAbility.health, fieldCharacter.characterAbility.maxHealth);
		OnUpdateCharacterStamina(0f, fieldCharacter.characterAbility.stamina, fieldCharacter.characterAbility.maxStamina);
		UpdateBattleAbility(fieldCharacter.CharacterOffence, fieldCharacter.CharacterDefence);
		InitCharacterSpecialty();

		WeaponType weaponType = Ingame.inst.player.GetEquipFamiliarity();
		// Familiarity is truncated toward zero for display, so 57.9 shows as 57.
		int familiarity = (int)Math.Truncate(Ingame.inst.player.fieldCharacter.GetFamiliarity(weaponType));
		SetFamiliarity(weaponType, familiarity);
	}

	/// <summary>
	/// Stores each skill's data by activation type and initializes the matching button; passive
	/// skills have no button. The skill's current status is then applied so a cooldown already
	/// running shows at once. When two skills share a type, the later one wins.
	/// </summary>
	private void InitCharacterSpecialty()
	{
		for (int loopPos = 0; loopPos < Ingame.inst.player.characterSkillContextList.Count; loopPos++)
		{
			CharacterSkillContext skillContext = Ingame.inst.player.characterSkillContextList[loopPos];

			switch (skillContext.GetActivateType())
			{
				case SkillActivateType.Passive:
					PassiveSpecialty = skillContext.characterSpecialtyData;
					ArchLogger.LogTrace("Ingame_Basic", "SetPassiveSkill", PassiveSkillName);
					break;
				case SkillActivateType.Field:
					ArchLogger.LogTrace("Ingame_Basic", "SetFieldSkill", FieldSkillName);
					FieldSpecialty = skillContext.characterSpecialtyData;
					fieldSkillButton.Init(skillContext);
					break;
				case SkillActivateType.Combat:
					CombatSpecialty = skillContext.characterSpecialtyData;
					combatSkillButton.Init(skillContext);
					break;
				case SkillActivateType.Potential:
					potential = skillContext.characterSpecialtyData;
					potentialButton.Init(skillContext);
					break;
			}

			OnUpdateSkillStatus(skillContext.characterSpecialtyData, skillContext.status);
		}
	}

	public void UpdateInventory(Inventory inventory)
	{
		SetItem(inventory.FieldItems);
	}

	/// <summary>
	/// Only the familiarity display depends on equipment here. A null argument is logged and
	/// ignored.
	/// </summary>
	public void UpdateEquipments(Equipments equipments)
	{
		if (equipments == null)
		{
			ArchLogger.Warning("[Ingame.OnEquipmentsUpdated] equipments data null");
			return;
		}

		WeaponType weaponType = Ingame.inst.player.GetEquipFamiliarity();
		int familiarity = (int)Math.Truncate(Ingame.inst.player.fieldCharacter.GetFamiliarity(weaponType));
		SetFamiliarity(weaponType, familiarity);
	}

	public void UpdateCharacterStance(CharacterStance stance)
	{
		SetStance(stance);
	}

	public void OnUpdateCharacterHealth(float delta, float current, float max)
	{
		SetHealth(current, max);
	}

	public void OnUpdateCharacterStamina(float delta, float current, float max)
	{
		SetStamina(current, max);
	}

	public void OnUpdateCharacterLevel(int level)
	{
		SetLevel(level);
	}

	public void OnUpdateCharacterExp(float exp)
	{
		SetExpPercent(exp);
	}

	public void UpdateBattleAbility(float offence, float defence)
	{
		SetTotalAtkValue(offence);
		SetTotalDfnValue(defence);
	}

	/// <summary>
	/// Swaps the stored data and the button label and icon for field, combat and potential skills.
	/// Passive and other types are ignored.
	/// </summary>
	public void OnChangeSkillButton(CharacterSpecialtyData data, string name, string icon)
	{
		switch (data.specialtyData.activateType)
		{
			case SkillActivateType.Field:
				FieldSpecialty = data;
				FieldSkillName = name;
				fieldSkillButton.OnChangeSkillButton(name, icon);
				break;
			case SkillActivateType.Combat:
				CombatSpecialty = data;
				combatSkillButton.OnChangeSkillButton(name, icon);
				break;
			case SkillActivateType.Potential:
				potential = data;
				potentialButton.OnChangeSkillButton(name, icon);
				break;
			default:
				return;
		}
	}

	/// <summary>
	/// Applies the status to the button for the skill's type. On Cooldown it looks up the live
	/// skill context asynchronously to get the cooldown length and starts the button timer.
	/// </summary>
	public void OnUpdateSkillStatus(CharacterSpecialtyData data, CharacterSkillContext.Status status)
	{
		if (data == null)
		{
			ArchLogger.Warning("[Ingame_Basic.OnUpdateSkillStatus] data is null");
			return;
		}

		switch (data.specialtyData.activateType)
		{
			case SkillActivateType.Field:
				fieldSkillButton.OnUpdateSkillStatus(status, data);
				if (status == CharacterSkillContext.Status.Cooldown)
				{
					Ingame.inst.player.FindSkillContext(data.specialty, (ctx) => {
						fieldSkillButton.StartCoolTime(ctx.cooltime);
					});
				}
				break;
			case SkillActivateType.Combat:
				combatSkillButton.OnUpdateSkillStatus(status, data);
				if (status == CharacterSkillContext.Status.Cooldown)
				{
					Ingame.inst.player.FindSkillContext(data.specialty, (ctx) => {
						combatSkillButton.StartCoolTime(ctx.cooltime);
					});
				}
				break;
			case SkillActivateType.Potential:
				potentialButton.OnUpdateSkillStatus(status, data);
				if (status == CharacterSkillContext.Status.Cooldown)
				{
					Ingame.inst.player.FindSkillContext(data.specialty, (ctx) => {
						potentialButton.StartCoolTime(ctx.cooltime);
					});
				}
				break;
		}
	}

	/// <summary>
	/// Searches combat, then passive, then field. The potential skill is not searched, and no match
	/// logs an error and returns null.
	/// </summary>
	public CharacterSpecialtyData GetCurrentSpecialtyData(Specialty specialty)
	{
		if (CombatSpecialty != null && CombatSpecialty.specialty == specialty)
		{
			return CombatSpecialty;
		}
		if (PassiveSpecialty != null && PassiveSpecialty.specialty == specialty)
		{
			return PassiveSpecialty;
		}
		if (FieldSpecialty != null && FieldSpecialty.specialty == specialty)
		{
			return FieldSpecialty;
		}

		Debug.LogError("[IngameBasic.getSpecialtyDataBySpecialty] failed to find specialty data by specialty " + specialty.ToString());
		return null;
	}

	/// <summary>
	/// StartGame runs only when the server callback reports the game started, and always with
	/// fromTitle false.
	/// </summary>
	public void ReadyGame()
	{
		Ingame_Socket.Instance.Ready((wasStarted) =>
		{
			if (wasStarted)
				StartGame(false);
		});
	}

	/// <summary>
	/// One-shot guard so that repeated ready callbacks start the game sequence only once; nothing
	/// in this class resets it.
	/// </summary>
	private bool wasStartGame = false;
	public void StartGame(bool fromTitle)
	{
		if (wasStartGame)
		{
			ArchLogger.DebugHighlight("already was started game");
			return;
		}

		wasStartGame = true;
		ArchLogger.DebugHighlight("StartGame");
		StartCoroutine(_StartGame(fromTitle));
	}

	/// <summary>
	/// Sets the game to Idle, waits frame by frame for any intro effect to finish, then clears it.
	/// Outside scenario mode it opens every static panel, and only a non-title start writes the
	/// passage-opened log line.
	/// </summary>
	IEnumerator _StartGame(bool fromTitle)
	{
		Ingame.inst.game.gameStatus = GameContext.IngameStatus.Idle;

		while (IntroEffect.inst != null && IntroEffect.inst.IsPlaying)
		{
			yield return null;
		}

		if (IntroEffect.Instance != null)
		{
			IntroEffect.Instance.Clear(fromTitle);
		}

		if (GlobalData.ModeStatus != GameMode.PLAYEND)
		{
			if (!GlobalData.IsScenarioMode)
			{
				Singleton<IngamePanelManager>.inst.openAllStaticPanel();
			}

			if (!fromTitle)
			{
				MakeActionLog(AllLogType.LOG, LocalizationDB.Dynamic("통로가 개방되었습니다."), "");
			}
		}
	}
	#endregion

	public void AutoChange()
	{
		flagBattle = !flagBattle;
		SetBtnStatusBattle(flagBattle);
	}

	private	bool	flagBattle = false;	// true = 전투중, false = 통로
	/// <summary>
	/// The default of false selects field mode. Field buttons slide in and combat buttons slide
	/// out, or the reverse for true.
	/// </summary>
	public void SetBtnStatusBattle(bool _Battle = false)
	{
		flagBattle = _Battle;

		FieldBtnActive(!_Battle);
		CombatBtnActive(_Battle);
	}

	/// <summary>
	/// Showing slides FieldCommand to x 0 over 0.3 seconds and re-enables the field skill button
	/// only after it arrives, and only when a field skill exists. Hiding disables the skill button
	/// at once and slides the group to x 400.
	/// </summary>
	public void FieldBtnActive(bool _Active)
	{
		if (_Active)
		{
			FieldCommand.DOLocalMoveX(0f, 0.3f).OnComplete(() => {
				if (FieldSpecialty != null) {
					fieldSkillButton.EnableButton(true);
				}
			});
			FieldCommandTween.PlayForward();
		}
		else
		{
			fieldSkillButton.EnableButton(false);
			FieldCommand.DOLocalMoveX(400f, 0.3f);
			FieldCommandTween.PlayReverse();
		}
	}

	/// <summary>
	/// Type 1 is normal combat: first attack and run-away, with the combat skill shown only when
	/// one exists. Type 3 leaves only run-away. Any other value changes nothing.
	/// </summary>
	public void SetCombatBtn(byte _Type, bool _CombatOn = false)
	{
		switch (_Type)
		{
			case 1:
				if (CombatSpecialty != null)
				{
					combatSkillButton.SetActive(true);
				}
				else
				{
					combatSkillButton.SetActive(false);
				}

				FirstAttackBtn.SetActive(true);
				SecondAttackBtn.SetActive(false);
				RunAwayBtn.SetActive(true);

				break;
			case 3:
				combatSkillButton.SetActive(false);
				FirstAttackBtn.SetActive(false);
				SecondAttackBtn.SetActive(false);
				RunAwayBtn.SetActive(true);
				break;
		}
	}

	/// <summary>
	/// Showing restores the button message targets that the click handlers blank, which re-arms the
	/// buttons. Hiding slides the group to y -200 and, once it arrives, clears ActiveAction so the
	/// next battle accepts clicks.
	/// </summary>
	public void CombatBtnActive(bool _Active)
	{
		if (_Active)
		{
			CombatCommand.DOLocalMoveY(0f, 0.3f);
			CombatCommandTween.PlayForward();

			FirstAttackBtn.GetComponent<UIButtonMessage>().functionName = "OnClickAttack1";
			SecondAttackBtn.GetComponent<UIButtonMessage>().functionName = "OnClickAttack2";
			RunAwayBtn.GetComponent<UIButtonMessage>().functionName = "OnClickRunAway";
		}
		else
		{
			CombatCommand.DOLocalMoveY(-200f, 0.3f).OnComplete(() => {
				SetActiveAction(false);
			});
			CombatCommandTween.PlayReverse();
		}
	}

	#region Inventory

	#region Inven Get Item

	/// <summary>
	/// Scans the slots in order and stops at the first empty slot or, for stackable items, the
	/// first slot with the same code, whichever comes first. Example: [potion x2, empty] plus a
	/// stackable potion x1 gives potion x3. With [empty, potion x2], the new potion lands in slot 0
	/// as its own stack.
	/// </summary>
	public void AddFieldItem(FieldItem _NewItem)
	{
		if (_NewItem == null)
		{
			return;
		}

		ItemData itemData = _NewItem.ItemData;
		if (itemData == null)
		{
			return;
		}
		bool stackable = itemData.IsStackableItem();

		for (int loopPos = 0; loopPos < maxInventoryCount; loopPos++)
		{
			if (InventoryItems[loopPos] == null || InventoryItems[loopPos].item == 0)
			{
				InventoryItems[loopPos] = _NewItem;
				break;
			}
			else if (stackable == true && InventoryItems[loopPos].item == _NewItem.item)
			{
				InventoryItems[loopPos].quantity += _NewItem.quantity;
				// After a merge the existing stacked item stands in for the new one, so the check
				// below finds it already in the player's item list and does not add it again.
				_NewItem = InventoryItems[loopPos];
				break;
			}
		}

		//if not contain field item
		if (Ingame.inst.player.inventory.FieldItems != null && !Ingame.inst.player.inventory.FieldItems.Contains(_NewItem)) {
			Ingame.inst.player.inventory.FieldItems.Add(_NewItem);
		}

		SetItemsByInventoryItems();
	}

	#endregion

	#region Use Item Inven REsult
	
	/// <summary>
	/// Picks sounds by item type. A weapon whose familiarity is 50 or less shows a tooltip naming
	/// the player's best weapon type, unless the user is in the league that check excludes. Finally
	/// the per-item equip sound plays for the code cast to Item.
	/// </summary>
	public void ResultUseItem(ItemData itemData)
	{
		if (itemData == null)
		{
			return;
		}

		if (itemData.IsEquipable())
		{
			SoundManager.Instance.PlaySoundFX(SoundFXType.ITEM_EQUIP);
		}

		switch (itemData.itemType)
		{
			case ItemType.HEALTH_FOOD:
				SoundManager.Instance.PlaySoundFX(SoundFXType.USE_EAT);
				break;
			case ItemType.STAMINA_FOOD:
				SoundManager.Instance.PlaySoundFX(SoundFXType.USE_DRINK);
				break;
			case ItemType.TRAP:
				SoundManager.Instance.PlaySoundFX(SoundFXType.USE_TRAP);
				break;
			case ItemType.WEAPON:
				if (Ingame.inst.player.GetFamiliarity(itemData.weaponType) <= 50f && LobbyResult.user.IsCarnivorousLeague() == false)
				{
					MonoBehaviourInstance<IngameUIManager>.inst.ShowTooltip(Korean.ReplaceJosa(LocalizationDB.StringFormat("[A0A0A0FF]{0} 타입[-] 무기는 현재 캐릭터에게 적합하지 않습니다.\n [C24C13FF]{1} 타입[-] 무기를 사용하는 것을 추천합니다.", WeaponTypeExtension.GetName(itemData.weaponType), WeaponTypeExtension.GetName(Ingame.inst.player.topFamiliarityType))), new Vector2(-401.7f, -117.9f), 10f, PanelTooltip.ArrowDirection.BOTTOM_LEFT);
				}
				else
				{
					MonoBehaviourInstance<IngameUIManager>.inst.HideTooltip();
				}
				break;
		}

		Item item = Item.None;
		try
		{
			item = (Item)itemData.code;
		}
		catch (Exception e)
		{
			ArchLogger.Exception(e);
		}
		SoundManager.Instance.PlayItemEquip(item);
	}
	#endregion



	#region Inven Update

	/// <summary>
	/// Rebuilds the slots from the list by index, so the list should not be longer than
	/// InventoryItems. SetItemsByInventoryItems then recomputes every marker, so entries with code
	/// 0 end up hidden.
	/// </summary>
	public void SetItem(List<FieldItem> _Items) 
	{
		ClearInvenList();
		ClearInvenSlot();

		if (_Items != null && _Items.Count > 0)
		{
			for (int LoopPos = 0; LoopPos < _Items.Count; LoopPos++)
			{
				InventoryItems[LoopPos] = _Items[LoopPos];
				inven_slot[LoopPos].SetActive(true);
			}
		}

		SetItemsByInventoryItems();
	}

	/// <summary>
	/// Leaves nulls rather than the placeholder items that initInventoryItems creates; the slot
	/// code treats both as empty.
	/// </summary>
	public void ClearInvenList()
	{
		for (int nPos = 0; nPos < maxInventoryCount; nPos++)
		{
			if (InventoryItems != null)
			{
				InventoryItems[nPos] = null;
			}
		}
	}

	private void ClearInvenSlot()
	{
		for (int loopPos = 0; loopPos < inven_slot.Length; loopPos++)
		{
			inven_slot[loopPos].SetActive(false);
		}
	}

    /// <summary>
    /// Clears every slot whose fieldItemCode matches. Reaching a matching slot whose view is
    /// already empty logs an error and returns, leaving any later matches in place.
    /// </summary>
    public void RemoveInventoryItem(string fieldItemCode) {
        for (int loopPos = 0; loopPos < maxInventoryCount; loopPos++) {
            if (InventoryItems[loopPos] != null && InventoryItems[loopPos].fieldItemCode == fieldItemCode) {
                if (!InventoryInfo[loopPos].IsHaveItem())
                {
                    ArchLogger.Error("[Ingame_Basic.RemoveInventoryItem] no having item");
                    return;
                }
                InventoryInfo[loopPos].SetItemInfo(null);
                InventoryItems[loopPos] = null;
                inven_slot[loopPos].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Only high-rank items have materials. With _All, equipped items also count toward having a
    /// material; otherwise only the inventory counts.
    /// </summary>
    public bool HaveItemMaterialInInventory(ItemData itemData, bool _All = true)
	{
		if (!itemData.IsHighRankItem())
		{
			return false;
		}

		if (_All)
		{
			if (HaveItemAll(itemData.GetMaterial1()) && HaveItemAll(itemData.GetMaterial2()))
			{
				return true;
			}
		}
		else
		{
			if (HaveItem(itemData.GetMaterial1()) && HaveItem(itemData.GetMaterial2()))
			{
				return true;
			}
		}

		return false;
	}
	
	public bool HaveItem(ItemData itemData1, ItemData itemData2)
	{
		if (HaveItem(itemData1.code) && HaveItem(itemData2.code))
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// After the first missing item the result stays false and no further checks are made. An empty
	/// array returns true.
	/// </summary>
	public bool HaveItems(ItemData[] itemDatas)
	{
		bool result = true;

		for(int loopPos = 0; loopPos < itemDatas.Length; loopPos++)
		{
			if (result == true)
			{
				result = HaveItem(itemDatas[loopPos].code);
			}
		}

		return result;
	}
	
	public bool HaveItem(int itemCode)
	{
		return Ingame.inst.player.inventory.HaveItem(itemCode);
	}

	public bool HaveItemAll(int itemCode)
	{
		return Ingame.inst.player.inventory.HaveItem(itemCode) || Ingame.inst.player.equipments.HaveItem(itemCode);
	}

	/// <summary>
	/// Pushes each slot's item into its view and then sets the marker from the view's resulting
	/// state, so a placeholder with code 0 hides its marker. Slots from maxInventoryCount upward
	/// are not touched.
	/// </summary>
	public void SetItemsByInventoryItems() 
	{
		int currentItemCount = 0;

		for (int loopPos = 0; loopPos < maxInventoryCount ; loopPos++) 
		{
			InventoryInfo[loopPos].SetItemInfo (InventoryItems[loopPos]);
			if (InventoryInfo[loopPos].IsHaveItem ()) {
				currentItemCount++;
				inven_slot[loopPos].SetActive (true);
			} else {
				inven_slot[loopPos].SetActive (false);
			}
		}
	}

	#endregion

	public void SetActiveInventory(bool flagOn)
	{
		if (flagOn)
		{
			InfoInventoryTween.PlayReverse();
		}
		else
		{
			InfoInventoryTween.PlayForward();
		}

		// Inventory rotation is switched on and off together with the inventory's visibility.
		MonoBehaviourInstance<InventoryRotate>.Instance.SetRotateStatus(flagOn);
	}

	/// <summary>
	/// Fills every slot with a placeholder of code 0 so lookups never hit null before the first
	/// inventory update. The parameter shadows the field, so the field is assigned through this. A
	/// capacity of 6 hides the box lock; any other value locks the sixth view and shows the box
	/// lock.
	/// </summary>
	public void initInventoryItems(int maxInventoryCount)
	{
		InventoryItems = new FieldItem[maxInventoryCount];

		for (int loopPos = 0; loopPos < maxInventoryCount; loopPos++)
		{
			InventoryItems[loopPos] = new FieldItem();
			InventoryItems[loopPos].item = 0;
			InventoryItems[loopPos].fieldItemCode = string.Empty;
		}

		this.maxInventoryCount = maxInventoryCount;

		if (maxInventoryCount == 6)
		{
			InvenBoxLock.SetActive(false);
		}
		else
		{
			InventoryInfo[5].SetLockMark(true);
			InvenBoxLock.SetActive(true);
		}
	}

	public void SetInvnentroyRotate(bool rotateOn = true)
	{
		MonoBehaviourInstance<InventoryRotate>.Instance.SetRotateStatus(rotateOn);
	}

	#endregion


	public void SetActiveSearch(bool _flag, string _method = "")
	{
		SearchObj.SetActive(_flag);
	}

	/// <summary>
	/// Always false during battle, whatever the search object's state. The click handlers use it as
	/// the gate for opening popups.
	/// </summary>
	public bool GetActiveSearch()
	{
		if (flagBattle)
		{
			return false;
		}
		return SearchObj.activeSelf;
	}

	public void SetGrayScaleChatBtn(bool _flagGray)
	{
		BtnChat.GetComponent<UISprite>().GrayScale(_flagGray);
	}

	/// <summary>
	/// Disabling greys the button, turns off its collider and hides the count. The shown count is
	/// capped at 4, so 7 shows 4.
	/// </summary>
	public void SetRememberButton(bool isEnabled, int count)
	{
		remember_box.GetComponent<UIButton>().state = isEnabled ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled;
		remember_box.GetComponent<BoxCollider2D>().enabled = isEnabled;
		remember_count_label.gameObject.SetActive(isEnabled);

		if (count > 4)
		{
			remember_count_label.text = "4";
		}
		else
		{
			remember_count_label.text = count.ToString();
		}
	}

	public void SetGrayScaleAliveBtn(bool _flagGray)
	{
		BtnAliveList.GetComponent<UISprite>().GrayScale(_flagGray);
	}

	/// <summary>
	/// Positions the portrait from the skin's pivot data: x is 512 minus the pivot, so a pivot of
	/// 100 puts it at 412; the x scale comes from the data and y stays 1.
	/// </summary>
	public void SetProfile(int _SkinType)
	{
		if (myCharacter.material != null && myCharacter.material.mainTexture != null)
		{
			myCharacter.material.mainTexture = null;
		}

		myCharacter.material.mainTexture = (Texture)GameDB.character.GetSkinTexture(_SkinType);
		CharacterPivotData pivotData = GameDB.character.FindPivotData(_SkinType);
		myCharacter.transform.localPosition = new Vector3(512f - pivotData.ingamePivotX, pivotData.ingamePivotY);
		myCharacter.transform.localScale = new Vector3(pivotData.ingameScaleX, 1f);
	}

	/// <summary>
	/// The level only rises. The label updates here only at level 1 or while it still shows the
	/// question mark; otherwise PlayExp refreshes it when the exp bar wraps.
	/// </summary>
	public void SetLevel(int _Level)
	{
		if (CharacterLevel < _Level)
		{
			CharacterLevel = _Level;
		}

		if (CharacterLevel == 1)
		{
			ShowCurrentLevel();
		}
		if (lbLevel.text == "?")
		{ // 대부분 0레벨일때 SetExp를 사용하는 곳이 없기 때문에 변경되지 않았는데 이를 예외처리
			ShowCurrentLevel();
		}
	}

	private void ShowCurrentLevel()
	{
		lbLevel.text = CharacterLevel.ToString();
	}

	/// <summary>
	/// Removes a flat 10 from both stored stats and shows the results.
	/// </summary>
	public void RemoveStimulant()
	{
		// The arguments are floats, so these calls reach the public float overloads and update the
		// stored totals as well as the labels.
		SetTotalAtkValue(CharTotalAttack - 10f);
		SetTotalDfnValue(CharTotalDefense - 10f);
	}

	/// <summary>
	/// CharTotalAttack is an int, so the call below resolves to the private int overload that only
	/// sets the label, not back to this method.
	/// </summary>
	public void SetTotalAtkValue(float _Value)
	{
		CharTotalAttack = (int)Math.Truncate(_Value);
		SetTotalAtkValue(CharTotalAttack);
	}

	private void SetTotalAtkValue(int _Value)
	{
		lbAttackValue.text = _Value.ToString();
	}

	/// <summary>
	/// Stores the truncated defense, then shows the value cast to int, which also truncates toward
	/// zero.
	/// </summary>
	public void SetTotalDfnValue(float _Value)
	{
		CharTotalDefense = (int)Math.Truncate(_Value);
		SetTotalDfnValue((int)_Value);
	}

	private void SetTotalDfnValue(int _Value)
	{
		lbDefenseValue.text = _Value.ToString();
	}

	/// <summary>
	/// Shows the value, the weapon type name and the grade icon. The grade comes from the
	/// character's data for that weapon type, not from the familiarity passed in.
	/// </summary>
	public void SetFamiliarity(WeaponType weaponType, int familiarity)
	{
		lbFamiliarityValue.text = familiarity.ToString();

		VeteranGrade grade = (VeteranGrade)Ingame.inst.player.fieldCharacter.GetVeteranGradeByWeaponType(weaponType);

		lbFamiliarityType.text = string.Format("{0}", WeaponTypeExtension.GetName(weaponType));

		sprMasteryMark.spriteName = VeteranGradeExtension.GetIcon(grade);
	}

	public void SetActiveStatusPanel(bool flagOn)
	{
		if (flagOn)
		{
			InfoStatusTween.PlayReverse();
		}
		else
		{
			InfoStatusTween.PlayForward();
		}
	}

	public void SetExpPercent(float exp)
	{
		ArchLogger.Debug("[Ingame_Basic.SetExpPercent]  exp = {0}", exp);

		if (!this.gameObject.activeSelf)
		{
			ArchLogger.Warning("[Ingame_Basic.SetExpPercent] this panel is deactive");
			return;
		}

		expAnimations.Enqueue(PlayExp(exp));
		if (!isPlayingExp)
		{
			StartCoroutine(PlayExpAnimation());
		}
	}

	#region FieldCommand
	private Transform FieldCommand;

	private TweenAlpha FieldCommandTween;

	private SkillButton fieldSkillButton;
	private SkillButton potentialButton;

	private GameObject FieldBtn1;
	private GameObject FieldBtn2;
	private UISprite restButton;
	private BoxCollider2D restCollider;
	private GameObject FieldBtn3;
	private UILabel lbCurrentPlace;
	private UISprite sprStanceIcon;
	public bool isInBattle = false;

	/// <summary>
	/// The rest button is Button_02, whose sprite and collider are toggled for burning fields. The
	/// place label lives under InfoCommand but is bound here.
	/// </summary>
	private void InitFieldCommand()
	{
		FieldCommand = trBasicPanel.FindChild("FieldCommand");
		FieldCommandTween = trBasicPanel.FindChild("FieldCommand").GetComponent<TweenAlpha>();

		fieldSkillButton = trBasicPanel.FindChild("FieldCommand/Skill").GetComponent<SkillButton>();
		potentialButton = trBasicPanel.FindChild("FieldCommand/Potential").GetComponent<SkillButton>();

		FieldBtn1 = trBasicPanel.FindChild("FieldCommand/Button_01").gameObject;
		FieldBtn2 = trBasicPanel.FindChild("FieldCommand/Button_02").gameObject;
		restButton = FieldBtn2.GetComponent<UISprite>();
		restCollider = FieldBtn2.GetComponent<BoxCollider2D>();
		FieldBtn3 = trBasicPanel.FindChild("FieldCommand/Button_03").gameObject;
		sprStanceIcon = trBasicPanel.FindChild("FieldCommand/Button_03/Spr_Icon").GetComponent<UISprite>();
		lbCurrentPlace = trBasicPanel.FindChild("InfoCommand/LeftTime/Label_Place").GetComponent<UILabel>();
	}

	public void SetCurMapPlace(int _Map)
	{
		FieldTypeData typeData = GameDB.fieldType.Find(_Map);

		if (lbCurrentPlace != null)
		{
			lbCurrentPlace.text = typeData.Name;
		}
	}

	/// <summary>
	/// Stances not listed keep whatever icon is currently shown.
	/// </summary>
	public void SetStance(CharacterStance _stance)
	{
		ArchLogger.LogTrace("Ingame_Basic", "SetStance", _stance.ToString());

		switch (_stance)
		{
			case CharacterStance.ATTACK:
				sprStanceIcon.spriteName = "Ingame_Main_Icon_Stance_Attack";
				break;
			case CharacterStance.HIDE:
				sprStanceIcon.spriteName = "Ingame_Main_Icon_Stance_Hide";
				break;
			case CharacterStance.NORMAL:
				sprStanceIcon.spriteName = "Ingame_Main_Icon_Stance_Normal";
				break;
			case CharacterStance.SEARCH:
				sprStanceIcon.spriteName = "Ingame_Main_Icon_Stance_Discover";
				break;
		}
	}

	
	public void StartMoveCoolDown(float cooltime)
	{
		moveButtonCoolDown.StartCoolDown(cooltime , null, null);
	}


	public bool IsRemianMoveCoolDown()
	{
		return moveButtonCoolDown.IsDuration();
	}

	/// <summary>
	/// Values 1 and 2 give the same layout: only the move button stays and isInBattle is set. Any
	/// other value restores all field buttons, showing the field skill only when one exists.
	/// </summary>
	public void SetActiveFieldBtn(byte _activeBtnNum)
	{
		switch (_activeBtnNum)
		{
			case 1:	// 교전중
				FieldBtn1.SetActive(true);
				FieldBtn2.SetActive(false);
				FieldBtn3.SetActive(false);
				remember_box.gameObject.SetActive(false);
				fieldSkillButton.SetActive(false);
				potentialButton.SetActive(false);
				isInBattle = true;
				break;
			case 2: // 교전발생
				FieldBtn1.SetActive(true);
				FieldBtn2.SetActive(false);
				FieldBtn3.SetActive(false);
				remember_box.gameObject.SetActive(false);
				fieldSkillButton.SetActive(false);
				potentialButton.SetActive(false);
				isInBattle = true;
				break;
			default:
				FieldBtn1.SetActive(true);
				FieldBtn2.SetActive(true);
				FieldBtn3.SetActive(true);
				remember_box.gameObject.SetActive(true);
                if (FieldSpecialty != null) {
                    fieldSkillButton.SetActive(true);
                } else {
					fieldSkillButton.SetActive(false);
                }
				potentialButton.SetActive(true);
				isInBattle = false;
				break;
		}
	}

	public void SetMoveBtnColliderEnabled(bool enabled)
	{
		FieldBtn1.GetComponent<BoxCollider2D>().enabled = enabled;
	}
	#endregion

	#region CombatCommand
	private Transform CombatCommand;

	private TweenAlpha CombatCommandTween;

	private SkillButton combatSkillButton;

	private GameObject FirstAttackBtn;
	private GameObject SecondAttackBtn;
	private GameObject RunAwayBtn;
	/// <summary>
	/// Combat click lock. The first attack, run-away or combat skill click sets it, and it clears
	/// when the combat group finishes sliding out.
	/// </summary>
	private bool ActiveAction = false;
	private UILabel lbFirstAttackBtn;
	private UILabel lbSecondAttackBtn;
	private UILabel lbRunAwayBtn;
	private UISprite FirstAttackBtnIcon;
	private UISprite SecondAttackBtnIcon;
	private UISprite sprRunAwayIcon;
	private WeaponType firstWeaponType;
	private WeaponType secondWeaponType;
	/// <summary>
	/// Target of the current battle, set in OnStartBattle and cleared in OnEndBattle; the attack
	/// handlers refuse to act while it is null.
	/// </summary>
	private BattleUserInfo attackTargetInfo;

	private void InitCombatCommand()
	{
		CombatCommand = trBasicPanel.FindChild("CombatCommand");
		CombatCommandTween = trBasicPanel.FindChild("CombatCommand").GetComponent<TweenAlpha>();

		combatSkillButton = trBasicPanel.FindChild("CombatCommand/Skill").GetComponent<SkillButton>();
		FirstAttackBtn = trBasicPanel.FindChild("CombatCommand/Button_01").gameObject;
		lbFirstAttackBtn = trBasicPanel.FindChild("CombatCommand/Button_01/Label_Atk").GetComponent<UILabel>();
		FirstAttackBtnIcon = trBasicPanel.FindChild("CombatCommand/Button_01/Spr_Icon").GetComponent<UISprite>();
		SecondAttackBtn = trBasicPanel.FindChild("CombatCommand/Button_02").gameObject;
		lbSecondAttackBtn = trBasicPanel.FindChild("CombatCommand/Button_02/Label_Atk").GetComponent<UILabel>();
		SecondAttackBtnIcon = trBasicPanel.FindChild("CombatCommand/Button_02/Spr_Icon").GetComponent<UISprite>();

		RunAwayBtn = trBasicPanel.FindChild("CombatCommand/Button_03").gameObject;
		lbRunAwayBtn = trBasicPanel.FindChild("CombatCommand/Button_03/Label_RunAway").GetComponent<UILabel>();
		sprRunAwayIcon = trBasicPanel.FindChild("CombatCommand/Button_03/Spr_Icon").GetComponent<UISprite>();
	}

	public void SetActiveAction(bool _flag)
	{
		ActiveAction = _flag;
	}

	public bool GetActiveAction()
	{
		return ActiveAction;
	}

	/// <summary>
	/// Values 1, 2 and 3 leave only attack 1, attack 2 or run-away. Any other value shows all
	/// three.
	/// </summary>
	public void SetActiveCombatBtn(byte _activeBtnNum)
	{
		switch (_activeBtnNum)
		{
			case 1:	// 공격1만
				FirstAttackBtn.SetActive(true);
				SecondAttackBtn.SetActive(false);
				RunAwayBtn.SetActive(false);
				break;
			case 2:	// 공격2만
				FirstAttackBtn.SetActive(false);
				SecondAttackBtn.SetActive(true);
				RunAwayBtn.SetActive(false);
				break;
			case 3:	// 도망만
				FirstAttackBtn.SetActive(false);
				SecondAttackBtn.SetActive(false);
				RunAwayBtn.SetActive(true);
				break;
			default:	// 전부 RESET
				FirstAttackBtn.SetActive(true);
				SecondAttackBtn.SetActive(true);
				RunAwayBtn.SetActive(true);
				break;
		}
	}

	/// <summary>
	/// With false, the button loses its icon and reads as a confirm button.
	/// </summary>
	public void SetRunAwayBtn(bool flag)
	{
		if (flag)
		{
			sprRunAwayIcon.spriteName = "Ingame_Battle_Icon_Run";
			lbRunAwayBtn.text = LocalizationDB.Dynamic("도망가기");
		}
		else
		{
			sprRunAwayIcon.spriteName = string.Empty;
			lbRunAwayBtn.text = "확인";
		}
	}

	private void SetFirstAttackType(WeaponType _type)
	{
		if (_type == WeaponType.NONE)
		{
			FirstAttackBtn.SetActive(false);
		}
		else
		{
			lbFirstAttackBtn.text = WeaponTypeExtension.GetName(_type);
			FirstAttackBtnIcon.spriteName = WeaponTypeExtension.GetIconName(_type);
			FirstAttackBtn.SetActive(true);
		}

	}

	public void SetSecondAttackType(WeaponType _type)
	{
		if (_type == WeaponType.NONE)
		{
			SecondAttackBtn.SetActive(false);
		}
		else
		{
			lbSecondAttackBtn.text = WeaponTypeExtension.GetName(_type);
			SecondAttackBtnIcon.spriteName = WeaponTypeExtension.GetIconName(_type);
			SecondAttackBtn.SetActive(true);
		}
	}

	/// <summary>
	/// The first attack always uses the weapon type from the equipped familiarity. The second is
	/// set to NONE and so is hidden, and SetCombatBtn(1) then sets the final button layout.
	/// </summary>
	private void ReplaceAttackButtons()
	{

		WeaponType type1 = Ingame.inst.player.GetEquipFamiliarity();
		firstWeaponType = type1;
		secondWeaponType = WeaponType.NONE;

		SetFirstAttackType(firstWeaponType);
		SetSecondAttackType(secondWeaponType);

		SetCombatBtn(1);
	}
	#endregion

	/// <summary>
	/// Surprise and counter attacks leave the panel in field mode with only the move button shown.
	/// Every other mode switches to the combat buttons.
	/// </summary>
	public void OnStartBattle(BattleMode battleMode, BattleUserInfo attackTargetInfo) {
		this.attackTargetInfo = attackTargetInfo;
		ReplaceAttackButtons();

		SetActiveSearch(false);
		SetActiveInventory(false);
		SetRunAwayBtn(true);

		FieldBtnActive(false);

		switch (battleMode) {
			case BattleMode.SurpriseAttack:
			case BattleMode.CounterAttack:
				SetActiveFieldBtn(2);
				SetBtnStatusBattle();
			break;
			default:
				SetBtnStatusBattle(true);
				break;
		}
	}

	/// <summary>
	/// Restores search, inventory and all field buttons, returns to field mode and closes any
	/// casting UI.
	/// </summary>
	public void OnEndBattle() {
		ArchLogger.DebugHighlight("[Ingame_Basic] OnEndBattle");

		SetActiveSearch(true);
		SetActiveInventory(true);
		SetActiveFieldBtn(0);
		SetBtnStatusBattle();
        MonoBehaviourInstance<IngameUIManager>.inst.HideCastingUI();

		attackTargetInfo = null;
	}

	/// <summary>
	/// Empty text is skipped. If particle replacement throws, the error is logged and the text is
	/// used as it is. The line goes to the action log and, when a chat manager exists, to the chat
	/// log too.
	/// </summary>
	public void MakeActionLog(AllLogType _Type, string _Text, string emoji = "")
	{
		if (string.IsNullOrEmpty(_Text))
			return;

		try
		{
			_Text = Korean.ReplaceJosa(_Text);
		}
		catch (Exception e)
		{
			ArchLogger.Exception(e);
		}

		actionLogUI.showLog (_Type, _Text, emoji);

		if (Ingame_Panel<ChattingManager>.inst != null)
			Ingame_Panel<ChattingManager>.inst.MakeChatLog(_Type, _Text, emoji);
	}

	/// <summary>
	/// Does nothing once the game has ended. In scenario mode the prompt text depends on whether
	/// that scenario has been cleared. Confirming runs OnClickGiveUp.
	/// </summary>
	public void OnPopupGiveup()
	{
		if (GlobalData.ModeStatus != GameMode.PLAYEND)
		{
			string contents = string.Empty;
			string title = LocalizationDB.Dynamic("알림");
			

			if (GlobalData.IsScenarioMode == true)
			{
                var isCleared = GameDB.scenario.GetScenario(10101).IsClearedScenario();
                if (isCleared == false)
                {
                    contents = LocalizationDB.Dynamic("튜토리얼을 포기하시겠습니까? \\n튜토리얼을 클리어하면 [00A0FF]50다이아[-]를 받을 수 있습니다.");
                }
                else
                {
                    contents = LocalizationDB.Dynamic("튜토리얼을 포기하시겠습니까?");
                }
			}
			else
			{
				title = LocalizationControl.GetTextData(eTextPath_01.Game_LUI, eTextPath_02.Interaction, "Exit_Head");
				contents = LocalizationDB.Dynamic("게임을 종료하시겠습니까?");
			}

			PopUpControl.inst.CustomSimplePopup(ButtonCountType.TWO, title, contents, "예", "아니오", () =>
			{
				OnClickGiveUp();
			});
		}
	}

	public void StopClick()
	{
		SoundManager.Instance.PlaySoundFX(SoundFXType.UI_BTN_WEAK);
	}

	#region OnClick handlers
	public void OnClickChat()
	{
		if (!Ingame_Panel<Ingame_Basic>.inst.GetActiveSearch()) {
			return;
		}

		if (GlobalData.IsScenarioMode)
			return;

		SoundManager.Instance.PlaySoundFX(SoundFXType.UI_BTN_WEAK);
		Ingame_Panel<ChattingManager>.inst.openPopup();
	}
	/// <summary>
	/// Releases any scenario manager first. With a socket the exit goes to the server; without one
	/// the game exits locally and is marked PLAYEND right away.
	/// </summary>
	public void OnClickGiveUp()
	{
        if(MonoBehaviourInstance<Scenario.ScenarioManager>.Instance != null) {
            MonoBehaviourInstance<Scenario.ScenarioManager>.Instance.Release();
        }

		ArchLogger.Debug("[OnClickGiveUp]");
		SoundManager.Instance.PlaySoundFX(SoundFXType.UI_BTN_WEAK);

		if (Ingame_Socket.Instance != null)
		{
			Ingame_Socket.Instance.ExitGame(new DeadReasonResult(DeadReasonResult.Type.GiveUp));
		}
		else
		{
			if (Ingame_Panel<Ingame_Basic>.inst != null)
			{
				Ingame_Panel<Ingame_Basic>.inst.SetActiveSearch(false);
			}
			DeadReasonResult deadReason = new DeadReasonResult(DeadReasonResult.Type.GiveUp);
			Ingame.inst.state.Exit(deadReason);

			GlobalData.ModeStatus = GameMode.PLAYEND;
		}
	}

	public void OnClickAliveList()
	{
		if (!Ingame_Panel<Ingame_Basic>.inst.GetActiveSearch()) {
			return;
		}	

		SoundManager.Instance.PlaySoundFX(SoundFXType.UI_BTN_WEAK);
		Ingame_Panel<Ingame_AliveList>.inst.openPopup();
	}

	public void OnClickRememberButton()
	{
		if (!Ingame_Panel<Ingame_Basic>.inst.GetActiveSearch())
		{
			return;
		}

		Ingame_Panel<Ingame_RememberBox>.inst.openPopup();
		SoundManager.Instance.PlaySoundFX(SoundFXType.UI_BTN_WEAK);
	}

	public void OnUseFieldSkill() {
        UseSkill(FieldSpecialty);
    }

    public void OnUsePotential() {
        UseSkill(potential);
    }

    /// <summary>
    /// Ends a rest in progress before using the skill. A skill with a casting time runs the request
    /// only after the cast completes.
    /// </summary>
    private void UseSkill(CharacterSpecialtyData data)
    {
        if (Ingame_Socket.Instance == null) {
            Debug.LogError("[Ingame_Basic.OnUseFieldSkill] Ingame_Socket null");
            return;
        }

        SoundManager.Instance.PlaySoundFX(SoundFXType.UI_BTN_WEAK);
        if (data == null) {
            Debug.LogError("Skill data is null");
            return;
        }

        if (MonoBehaviourInstance<CastingUI>.inst.GetRestStatus()) {
            ArchLogger.Debug("[Ingame_Basic.UseSkill] End rest");
            Ingame_Socket.Instance.EndRest();
        }

        if (data.castingTime > 0) {
            StartCasting(data, () => {
                RequestUseFieldSkill(data);
            }, data.isForceCancel);
            return;
        }

        RequestUseFieldSkill(data);
    }

    /// <summary>
    /// Only field and potential skills are sent. The request goes out inside the context lookup
    /// callback, together with the skill's effect.
    /// </summary>
    private void RequestUseFieldSkill(CharacterSpecialtyData data)
    {
        if (data == null) {
            ArchLogger.Warning("[Ingame_Basic.RequestUseFieldSkill] Field skill data is null");
        }

        if (data.specialtyData.activateType != SkillActivateType.Field && data.specialtyData.activateType != SkillActivateType.Potential) {
            ArchLogger.Warning("[Ingame_Basic.RequestUseFieldSkill] not a");
            return;
        }

        Ingame.inst.player.FindSkillContext(data.specialty, (ctx) => {
            SkillEffectPlay(ctx.GetEffectSkillName());
            Ingame_Socket.Instance.UseFieldSkill(ctx);
        });
    }

	public void SkillEffectPlay(string skillName) {
		skillEffectManager.Play(skillName);
	}

    /// <summary>
    /// A zero or negative casting time runs the callback at once. Outside battle the game enters
    /// FieldCasting and returns to Idle on completion only if nothing else changed the status
    /// meanwhile.
    /// </summary>
    public void StartCasting(CharacterSpecialtyData data, Action callback, bool isForceCancel = false)
    {
        if (data.castingTime <= 0f) {
            if (callback != null) {
                callback();
            }
            return;
        }

        if (Ingame.inst.game.gameStatus != GameContext.IngameStatus.Battle) {
            Ingame.inst.game.gameStatus = GameContext.IngameStatus.FieldCasting;
        }

        MonoBehaviourInstance<IngameUIManager>.inst.ShowCastingUI(data.castingTime, data.GetIconSprite(), string.Format(LocalizationDB.Dynamic("시전중"), data.GetName()), () => {
            if (Ingame.inst.game.gameStatus == GameContext.IngameStatus.FieldCasting) {
                Ingame.inst.game.gameStatus = GameContext.IngameStatus.Idle;
            }

            callback();
        }, isForceCancel);
    }

	/// <summary>
	/// Uses the same ActionResult lock as the attack buttons. A cast against a player first sends
	/// the targeting request, and the skill request goes out when the cast finishes.
	/// </summary>
	public void OnUseCombatSkill()
	{
		if (GetActiveAction()) {
			return;
		}

		SetActiveAction(true);

		SoundManager.Instance.PlaySoundFX(SoundFXType.UI_BTN_WEAK);

		if (CombatSpecialty.castingTime > 0) {
			if (!attackTargetInfo.isMonster) {
				Ingame_Socket.Instance.TargetingEnemy(attackTargetInfo.BattleTargetName());
			}

			StartCasting(CombatSpecialty, () => {
				RequestUseCombatSkill();
			});
			return;
		}

		RequestUseCombatSkill();
	}

	/// <summary>
	/// Picks the socket request by specialty. THROW and RESILLIENT share the throw request, and
	/// every other specialty uses the generic combat request.
	/// </summary>
	private void RequestUseCombatSkill()
	{
		if (attackTargetInfo == null) {
			ArchLogger.Log("[Ingame_Basic.OnUseCombatSkill] attackTargetInfo is null");
			return;
		}
		
		WeaponType typeData = Ingame.inst.player.GetEquipFamiliarity();
		Specialty specialty = CombatSpecialty.specialty;

		switch (specialty)
		{
			case Specialty.BATTLE_17VS1:
				Ingame_Socket.Instance.UseAbilityMultiAttack(attackTargetInfo.monsterClass, attackTargetInfo.BattleTargetName(), typeData); break;

			case Specialty.HUMAN_TORPEDO:
				Ingame_Socket.Instance.UseAbilityTorpedo(attackTargetInfo.monsterClass, attackTargetInfo.BattleTargetName(), typeData); break;
			
			case Specialty.THROW:
			case Specialty.RESILLIENT:
				Ingame_Socket.Instance.UseAbilityThrow(attackTargetInfo.monsterClass, attackTargetInfo.BattleTargetName(), typeData); break;

			default:
				Ingame_Socket.Instance.UseCombatAbility(attackTargetInfo.monsterClass, attackTargetInfo.BattleTargetName(), typeData, CombatSpecialty.specialty); break;
		}
	}

	/// <summary>
	/// Counts as having radar only when the equipped arm protector's item data has a radar grade
	/// other than NONE.
	/// </summary>
	public bool IsEquipRadar()
	{
		FieldItem armProtector = Ingame.inst.player.GetEquipedFieldItem(ItemType.ARM_PROTECTOR);

		if (armProtector == null)
		{
			return false;
		}

		if (armProtector.ItemData.radarGrade != RadarGrade.NONE)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// The button sound plays even when the move cooldown blocks the map from opening.
	/// </summary>
	public void OnClickMoveBtn()
	{
		SoundManager.Instance.PlaySoundFX(SoundFXType.UI_BTN_WEAK);
		if (IsRemianMoveCoolDown() == true) {
			return;
		}

		ViewMap();
	}

	/// <summary>
	/// After the game has ended during a battle, this only forces the battle to end. Otherwise it
	/// requests locations (10 in scenario play, 4 otherwise) and the field skill view when one
	/// exists, refreshes the field and opens the minimap.
	/// </summary>
	public void ViewMap()
	{
		if (GlobalData.ModeStatus == GameMode.PLAYEND && Ingame.inst.game.gameStatus == GameContext.IngameStatus.Battle) {
			BattleManager.Instance.ForceEndBattle();
		} else if (Ingame_Panel<Ingame_MiniMap>.inst != null) {
			if (Ingame_Socket.Instance != null) {
                if (GlobalData.playMode == PlayMode.SCENARIO) {
                    Ingame_Socket.Instance.FindEverythingLocation(10);
                } else {
                    Ingame_Socket.Instance.FindEverythingLocation(4);
                }
				if (FieldSpecialty != null && Ingame_Socket.Instance != null) {
					Ingame_Socket.Instance.ViewFieldSkill(FieldSpecialty.specialty);
				}
			}

			Ingame.inst.game.eventManager.UpdateField();
			Ingame_Panel<Ingame_MiniMap>.inst.openPopup();
		}
	}

	/// <summary>
	/// Acts as a toggle: while resting it ends the rest through the socket, otherwise it opens the
	/// rest popup.
	/// </summary>
	public void OnClickRestBtn()
	{
		SoundManager.Instance.PlaySoundFX(SoundFXType.UI_BTN_WEAK);
		if (MonoBehaviourInstance<CastingUI>.inst.GetRestStatus())
		{
			if (Ingame_Socket.Instance != null)
			{
				Ingame_Socket.Instance.EndRest();
			}
		}
		else
		{
			Ingame_Panel<Ingame_Rest>.inst.openPopup();
		}
	}

	public void OnClickChangeStanceBtn()
	{
		SoundManager.Instance.PlaySoundFX(SoundFXType.UI_BTN_WEAK);
		Ingame_Panel<Ingame_Stance>.inst.openPopup();
	}

	/// <summary>
	/// Blanks the button's message target so repeated clicks do nothing until CombatBtnActive
	/// re-arms it. Without a socket, scenario play pops a pre-scripted action result and replays it
	/// through the battle manager; an empty stack forces the battle to end.
	/// </summary>
	public void OnClickAttack1(GameObject _Target)
	{
		if (attackTargetInfo == null) {
			ArchLogger.Log("[Ingame_Basic.OnClickAttack1] attackTargetInfo is null");
			return;
		}

		ArchLogger.Debug("OnClickAttack1 :: GetActiveAction() = " + GetActiveAction());

		if (GetActiveAction()) {
			return;
		}
		SetActiveAction(true);

		SoundManager.Instance.PlaySoundFX(SoundFXType.UI_BTN_WEAK);
		_Target.GetComponent<UIButtonMessage>().functionName = string.Empty;

		if (Ingame_Socket.Instance != null)	{
			Ingame_Socket.Instance.StartAttack(attackTargetInfo.monsterClass, attackTargetInfo.BattleTargetName(), firstWeaponType);
		} else if (Ingame.inst.game.GetType() == typeof(ScenarioGameContext)) {
			var scenarioSocket = (ScenarioGameContext)Ingame.inst.game;

			if (scenarioSocket.actionResultStack.Count == 0) {
				ArchLogger.Error("[Ingame_Basic] 연출로 예약된 ActionResult가 존재하지 않습니다.");
				BattleManager.Instance.ForceEndBattle();
				return;
			}

			var actionResult = scenarioSocket.actionResultStack.Pop();

			Ingame.inst.player.UpdateCharacterHealth(actionResult.me.characterAbility.health, actionResult.me.characterAbility.maxHealth);

			var monsterInfo = new MonsterInfomation();
			monsterInfo.dropItemInfo = new DropItemInfo(actionResult.monsterDropItems, (int) actionResult.monsterRandomDropCount);
			monsterInfo.health = actionResult.monsterHealth;
			monsterInfo.maxHealth = actionResult.monsterMaxHealth;
			monsterInfo.monsterClass = (int) actionResult.monsterClass;

			var enemy = new BattleUserInfo(monsterInfo);
			BattleManager.Instance.UpdateEnemy(enemy);

			BattleManager.Instance.StartBattle(actionResult.myFightResult, actionResult.enemyFightResult, null, actionResult.items, firstWeaponType);
		} else {
			ArchLogger.Error("시나리오 모드가 아닌 로컬 전투는 구현되지 않았습니다.");
		}
	}

	public void OnClickAttack2(GameObject _Target)
	{
		if (attackTargetInfo == null) {
			ArchLogger.Log("[Ingame_Basic.OnClickAttack2] attackTargetInfo is null");
			return;
		}
		if (GetActiveAction()) {
			return;
		}
		SetActiveAction(true);

		SoundManager.Instance.PlaySoundFX(SoundFXType.UI_BTN_WEAK);
		_Target.GetComponent<UIButtonMessage>().functionName = string.Empty;

		if (Ingame_Socket.Instance != null) {
			Ingame_Socket.Instance.StartAttack(attackTargetInfo.monsterClass, attackTargetInfo.BattleTargetName(), secondWeaponType);
		} else {
			ArchLogger.Error("아직 추가타입 로컬 전투가 미구현입니다.");
		}
	}

	/// <summary>
	/// No target is needed; running away ends the battle locally through the battle manager.
	/// </summary>
	public void OnClickRunAway(GameObject _Target)
	{
		if (GetActiveAction()) {
			return;
		}
		SetActiveAction(true);

		SoundManager.Instance.PlaySoundFX(SoundFXType.UI_BTN_WEAK);
		_Target.GetComponent<UIButtonMessage>().functionName = string.Empty;

		SoundManager.Instance.PlaySoundFX(SoundFXType.SEARCH_MEET_RUNAWAY);
		BattleManager.Instance.ForceEndBattle();
	}

	/// <summary>
	/// The slot index comes from the object name: Inven_03 splits to 03, parses to 3 and becomes
	/// index 2. A failed parse leaves 0, which the range check rejects. Clicks are refused while
	/// any casting other than healing or bandaging is open, or while search is inactive.
	/// </summary>
	public void OnClickHaveItem(GameObject _Target)
	{
		ArchLogger.Debug("[OnClickHaveItem] = " + _Target.name);

		SoundManager.Instance.PlaySoundFX(SoundFXType.UI_BTN_WEAK);

		if (MonoBehaviourInstance<CastingUI>.inst.IsOpened() &&
			MonoBehaviourInstance<CastingUI>.inst.getCastingType() != CastingType.HP_CURE &&
			MonoBehaviourInstance<CastingUI>.inst.getCastingType() != CastingType.ST_CURE &&
			MonoBehaviourInstance<CastingUI>.inst.getCastingType() != CastingType.BANDAGE)
		{
			ArchLogger.Debug("[Ingame_Basic.OnClickHaveItem] when opened castingUI, can't open itemPopUp");
			return;
		}
		if (!Ingame_Panel<Ingame_Basic>.inst.GetActiveSearch())
		{
			ArchLogger.Debug("[Ingame_Basic.OnClickHaveItem] when search item, can't open itemPopUp");
			return;
		}

		int currentTargetIndex = -1;

		int.TryParse(_Target.name.Split('_')[1], out currentTargetIndex);

		if (currentTargetIndex > 0 && currentTargetIndex <= maxInventoryCount)
		{
			currentTargetIndex--;
		}
		else
		{
			return;
		}

		SelectedHaveItem = InventoryItems[currentTargetIndex];

		if (SelectedHaveItem != null && SelectedHaveItem.item != 0)
		{
			Ingame_Panel<Ingame_ItemPopup>.inst.SetItemBasic(SelectedHaveItem, true);
			Ingame_Panel<Ingame_ItemPopup>.inst.SetItemBtnStatus(Ingame_ItemPopup.PopupType.Inventory, SelectedHaveItem);
			Ingame_Panel<Ingame_ItemPopup>.inst.openPopup();
		}
	}

    /// <summary>
    /// Only a burning field disables resting; other field statuses leave the button alone.
    /// </summary>
    private void DisableRestButton(FieldStatusNoti fieldstatusnoti)
    {
        if (fieldstatusnoti.fieldStatusSet.statusType == FieldStatusType.BURN)
        {
            restButton.GrayScale(true);
            restCollider.enabled = false;
        }
    }

    /// <summary>
    /// Any field-status deactivation turns the rest button back on, whichever status ended.
    /// </summary>
    private void EnableRestButton(FieldStatusNoti fieldStatusNoti)
    {
        if (restButton.IsGrayScale())
            restButton.GrayScale(false);

        if (!restCollider.enabled)
            restCollider.enabled = true;

    }

	public void OnClickMyInfo()
	{
		if (!Ingame_Panel<Ingame_Basic>.inst.GetActiveSearch()) {
			return;
		}
		SoundManager.Instance.PlaySoundFX(SoundFXType.UI_BTN_WEAK);
		MonoBehaviourInstance<IngameUIManager>.inst.OpenCharInfo();
	}

	public void OnClickSearch()
	{
		MonoBehaviourInstance<SearchManager>.inst.Search();
	}

	public void OnExitGame()
	{
		Ingame_Socket.Instance.ExitGame(new DeadReasonResult(DeadReasonResult.Type.GiveUp));
	}
	#endregion

	/// <summary>
	/// Does nothing outside debug builds or without a socket.
	/// </summary>
	public void MakeWound()
	{
		if (Debug.isDebugBuild == false) {
			return;
		}

		if (Ingame_Socket.Instance != null) {
			Ingame_Socket.Instance.MakeWound();
		}
	}
}
