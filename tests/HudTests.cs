/*
 * Drives the in-game HUD end to end against a test host and a scripted match. Each test boots to
 * the lobby, lets a callback edit the match state, rejoins through the socket prefab, then builds
 * the HUD's scene components by hand. It then feeds server messages through the match, taps
 * buttons by sending OnClick to their UIButtonMessage, and pumps frames with TestHost.Run or
 * RunFrames until a condition holds. The match field links Join to Push and to the assertions, so
 * Join must run first in any test that pushes or reads server state.
 */
using System.Collections.Generic;
using BlackSurvival.Model;
using GameServer;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class HudTests
{
    /// <summary>
    /// Set by Join from the host's server state and shared by Push and the assertions; it stays
    /// null in the tutorial test, which never calls Join.
    /// </summary>
    private IngameRoutes.Match match;

    // Joins as a rejoin does (socket prefab, StartRejoinRoom), then makes the in-game scene.
    private Ingame_Basic Join(TestHost host, System.Action<IngameRoutes.Match> setup = null)
    {
        // BootToLobby comes first because the match is read from the server state the boot
        // creates.
        host.BootToLobby();
        // GlobalData is static and outlives a test, and the tutorial test turns scenario mode on,
        // so each join resets it and clears queued notices.
        GlobalData.IsScenarioMode = false;
        GlobalData.NotiMessage.Clear();
        match = IngameRoutes.MatchOf(host.Server.State);
        // The callback runs before the socket starts, so the rejoin already receives the edited
        // stats, items and flags.
        setup?.Invoke(match);
        var socket = (GameObject)Object.Instantiate(Resources.Load("PoolPrefab/Ingame_Socket"));
        socket.GetComponent<Ingame_Socket>().StartRejoinRoom(TestHost.Battle(), true, true, false);
        // Blocks until the in-game scene reports loaded; Hud looks up its children, so it must not
        // run earlier.
        TestHost.Run(() => GlobalData.IsLoadedScene(SceneName.Ingame));
        return Hud();
    }

    // The in-game scene's root objects with their components and inspector fields.
    private static Ingame_Basic Hud()
    {
        // Every panel is found by child name under "UI Root", so a missing child makes Find return
        // null and the next call throw.
        var root = new GameObject("UI Root").transform;
        var basic = root.Find("Basic").gameObject.AddComponent<Ingame_Basic>();
        // Inspector fields are assigned by hand because the components are added at runtime rather
        // than loaded with the scene.
        basic.moveButtonCoolDown = Get<ButtonCoolDownControl>(basic, "FieldCommand/Button_01");
        // The level label starts as "?", so a test that later reads "3" shows that the HUD itself
        // wrote the value.
        Get<UILabel>(basic, "CharacterStatus/LevelObject/Label_Level").text = "?";
        Get<UITexture>(basic, "CharacterStatus/ProfileObject/Spr_Profile").material = new Material();
        // Each component goes onto the child named exactly like its type, so renaming one of these
        // types also needs the matching child renamed.
        foreach (var type in new[] { typeof(EffectManager), typeof(BloodEffect), typeof(InventoryRotate), typeof(CastingUI),
            typeof(IngameUIManager), typeof(EventEffect), typeof(Ingame_ItemPopup), typeof(ChattingManager), typeof(Ingame_MiniMap),
            typeof(Ingame_Rest), typeof(Ingame_AliveList), typeof(Ingame_RememberBox), typeof(PanelStatusIcon), typeof(SearchManager),
            typeof(Ingame_EnemyInfo), typeof(BattleCharacter), typeof(BackGroundMapEffect), typeof(DamageEffect), typeof(Ingame_Corpse),
            typeof(Ingame_MainCollider), typeof(Ingame_Result) })
        {
            root.Find(type.Name).gameObject.AddComponent(type);
        }
        var stance = root.Find("Stance").gameObject;
        // In Unity, Awake does not run for a component added to an inactive object until it is
        // activated, so the stance buttons list is in place before the component first runs.
        stance.SetActive(false);
        stance.AddComponent<Ingame_Stance>().stanceButtons = new List<CharacterStanceButton>();
        stance.SetActive(true);
        // Two frames let the new components run their start-up before any test reads or taps them.
        TestHost.RunFrames(2);
        return basic;
    }

    /// <summary>
    /// Serializes data into a JObject and delivers it through the match on a thread-pool task,
    /// blocking until it returns; an exception inside Push surfaces from Wait wrapped in an
    /// AggregateException.
    /// </summary>
    private void Push(string cmd, object data)
    {
        System.Threading.Tasks.Task.Run(() => match.Push(cmd, JObject.FromObject(data))).Wait();
    }

    /// <summary>
    /// Each entry has quantity 1 and a field code of "i" plus its index, so Items(8401, 8401, 8321)
    /// yields "i0", "i1" and "i2"; tests pass these codes to UseItem and RemoveInventoryItem.
    /// </summary>
    private static JArray Items(params int[] codes)
    {
        var items = new JArray();
        foreach (int code in codes)
        {
            items.Add(JObject.FromObject(new { item = code, quantity = 1, fieldItemCode = "i" + items.Count }));
        }
        return items;
    }

    private static T Get<T>(Component panel, string path)
    {
        return panel.transform.Find(path).GetComponent<T>();
    }

    private static string Text(Component panel, string path)
    {
        return Get<UILabel>(panel, path).text;
    }

    // A tap: the button's UIButtonMessage, wired as in the scene, sends to the panel.
    private static void Click(Component panel, string path, string function = null)
    {
        // Unity's Transform.Find returns null for a wrong path, so a bad path fails here with a
        // null reference.
        var button = Get<UIButtonMessage>(panel, path);
        button.target = panel.gameObject;
        // With no function given, the button keeps the name it already has; later taps rely on
        // this to repeat a handler set earlier or one the HUD assigned itself.
        button.functionName = function ?? button.functionName;
        button.gameObject.SendMessage("OnClick");
    }

    private static bool Enabled(Component panel, string path)
    {
        // The collider decides whether a button can be tapped, so this reads as "the button is
        // usable".
        return Get<BoxCollider2D>(panel, path).enabled;
    }

    /// <summary>
    /// With no maximum set in the setup, health 40 shows as "40 / 100" and the untouched stamina as
    /// "100 / 100".
    /// </summary>
    [Fact]
    public void HudRestoresTheJoinedCharacter()
    {
        using (var host = new TestHost())
        {
            var basic = Join(host, m =>
            {
                m.Me["characterAbility"]["health"] = 40f;
                m.Me["characterAbility"]["level"] = 3;
                m.Me["characterStance"] = "HIDE";
                m.Me["CharacterOffence"] = 42f;
                m.Inventory["FieldItems"] = Items(1001);
                m.Equipments["weapon"] = Items(8326)[0];
            });
            var status = basic.transform.Find("CharacterStatus");
            var skills = Ingame.inst.player.characterSkillContextList;
            Assert.Equal("40 / 100", Text(status, "HealthObject/Label_Point"));
            Assert.Equal("100 / 100", Text(status, "StaminaObject/Label_Point"));
            Assert.Equal("3", Text(status, "LevelObject/Label_Level"));
            Assert.Equal("42", Text(status, "Label_AtkPoint"));
            // The equipped item 8326 is expected to show as the blade weapon type with a point
            // value of 100.
            Assert.Equal(WeaponTypeExtension.GetName(WeaponType.BLADE) + " 100", Text(status, "SkillBox/Label_Type") + " " + Text(status, "SkillBox/Label_Point"));
            Assert.Equal("Ingame_Main_Icon_Stance_Hide", Get<UISprite>(basic, "FieldCommand/Button_03/Spr_Icon").spriteName);
            Assert.Equal(GameDB.item.Find(1001).GetItemName(), Text(basic, "Inventory/InvenScroll/Inven_01/Label_Name"));
            // The first skill context feeds the combat skill button and the second the field
            // potential button.
            Assert.Equal(skills[0].characterSpecialtyData.GetName(), Text(basic, "CombatCommand/Skill/Label_Name"));
            Assert.Equal(skills[1].characterSpecialtyData.GetName(), Text(basic, "FieldCommand/Potential/Label_Name"));
        }
    }

    /// <summary>
    /// Exp starts at 0.5, then the state jumps to level 2 with exp 0.2; the bar is expected to read
    /// 0.2, not to keep the old fill.
    /// </summary>
    [Fact]
    public void StatusFollowsTheServerWithBandsBlinkingAndAnExpWrap()
    {
        using (var host = new TestHost())
        {
            var basic = Join(host, m => m.Me["characterAbility"]["exp"] = 0.5f);
            var status = basic.transform.Find("CharacterStatus");
            var blood = Get<UIWidget>(Ingame_Panel<BloodEffect>.inst, "Blood");
            var healthBlink = Get<TweenColor>(status, "HealthObject/HealthResult");
            var ability = match.Me["characterAbility"];
            ability["health"] = 50f;
            ability["level"] = 2;
            ability["exp"] = 0.2f;
            match.Me["characterStance"] = "SEARCH";
            Push("state", new { me = match.Me });
            TestHost.Run(() => Text(status, "LevelObject/Label_Level") == "2" && Get<UIProgressBar>(status, "ExpObject").value == 0.2f);
            // Thirty frames let the bar and blood tweens settle before their values are read.
            TestHost.RunFrames(30);
            Assert.Equal("50 / 100", Text(status, "HealthObject/Label_Point"));
            // The result bar must match 0.5 to two places, while the animated main bar only has to
            // match to one.
            Assert.Equal(0.5f, Get<UIProgressBar>(status, "HealthObject/HealthResult").value, 2);
            Assert.Equal(0.5f, Get<UIProgressBar>(status, "HealthObject").value, 1);
            // At half health the blood overlay sits at alpha 0.4 and the health bar does not
            // blink.
            Assert.Equal(0.4f, blood.alpha, 2);
            Assert.False(healthBlink.enabled);
            Assert.Equal("Ingame_Main_Icon_Stance_Discover", Get<UISprite>(basic, "FieldCommand/Button_03/Spr_Icon").spriteName);

            // Dropping both values to 15 of 100 is expected to start both blinks and raise the
            // blood overlay to at least 0.6.
            ability["health"] = 15f;
            ability["stamina"] = 15f;
            Push("state", new { me = match.Me });
            TestHost.Run(() => Text(status, "StaminaObject/Label_Point") == "15 / 100");
            Assert.True(healthBlink.enabled);
            Assert.True(Get<TweenColor>(status, "StaminaObject/StaminaResult").enabled);
            TestHost.RunFrames(30);
            Assert.True(blood.alpha >= 0.6f);

            // Removing the stimulant is expected to leave attack 20 and defence 0 on the status
            // labels.
            basic.RemoveStimulant();
            Assert.Equal("20 / 0", Text(status, "Label_AtkPoint") + " / " + Text(status, "Label_DfnPoint"));
        }
    }

    /// <summary>
    /// The field debuff is pushed before the bleed, yet the banner must keep showing the burn text,
    /// and the rest button is greyed and its collider disabled while burning.
    /// </summary>
    [Fact]
    public void DebuffBannerShowsTheFieldDebuffFirstAndFreesTheSlotWhenItEnds()
    {
        using (var host = new TestHost())
        {
            var basic = Join(host);
            var banner = Get<UIWidget>(basic, "DebuffMsg");
            string burn = LocalizationDB.Dynamic("방화로 인해 행동 당 피해를 받습니다");
            string bleeding = LocalizationDB.Dynamic("출혈에 걸려 행동 당 피해를 입습니다.");
            Push("statusEffect", new { statusEffect = new { set = "LegShot" } });
            TestHost.Run(() => Text(banner, "Label") == LocalizationDB.Dynamic("둔화에 걸려 탐색 속도가 느려졌습니다."));

            Push("fieldStatusActivated", new { fieldStatusSet = new { statusType = "BURN" } });
            Push("statusEffect", new { statusEffect = new { set = "Arteriotomy" } });
            TestHost.Run(() => Text(banner, "Label") == burn);
            Assert.True(Get<UISprite>(basic, "FieldCommand/Button_02").IsGrayScale());
            Assert.False(Enabled(basic, "FieldCommand/Button_02"));

            // Ending the burn fades the banner to alpha 0 but leaves its old text, and the rest
            // button becomes tappable again.
            Push("fieldStatusDeactivated", new { fieldStatusSet = new { statusType = "BURN" } });
            TestHost.Run(() => banner.alpha == 0f && Enabled(basic, "FieldCommand/Button_02"));
            Assert.Equal(burn, Text(banner, "Label"));

            // Once the slot is free, a new bleed is shown at full alpha, and ending it by name
            // fades the banner out.
            Push("statusEffect", new { statusEffect = new { set = "Arteriotomy" } });
            TestHost.Run(() => Text(banner, "Label") == bleeding && banner.alpha == 1f);
            Push("deactivateStatusEffect", new { statusEffect = "Arteriotomy" });
            TestHost.Run(() => banner.alpha == 0f);
        }
    }

    [Fact]
    public void InventoryShowsTheBagAndAnItemIsUsedFromItsPopup()
    {
        using (var host = new TestHost())
        {
            var basic = Join(host, m => m.Inventory["FieldItems"] = Items(1001, 8323));
            var bag = basic.transform.Find("Inventory/InvenScroll");
            // HaveItem checks the bag only; after item 8323 is used, HaveItemAll still finds it
            // while HaveItem does not, and the tooltip then names the blade weapon type.
            Assert.True(basic.HaveItem(8323) && basic.HaveItemAll(1001) && !basic.HaveItem(1002));

            // Items are listed in order, so the second item, 8323, sits in slot Inven_02.
            Click(basic, "Inventory/InvenScroll/Inven_02", "OnClickHaveItem");
            var popup = Ingame_Panel<Ingame_ItemPopup>.inst;
            Assert.True(popup.gameObject.activeSelf);
            Assert.Equal(GameDB.item.Find(8323).GetItemName(), Text(popup, "Label_Name"));
            Click(popup, "Btn_Use", "OnClickUse");
            TestHost.Run(() => Text(bag, "Inven_02/Label_Name") == "");
            Assert.True(basic.HaveItemAll(8323) && !basic.HaveItem(8323));
            var tooltip = MonoBehaviourInstance<IngameUIManager>.inst.transform.Find("Tooltip");
            Assert.True(tooltip.gameObject.activeSelf);
            Assert.Contains(WeaponTypeExtension.GetName(WeaponType.BLADE), Text(tooltip, "Label"));

            // A second copy of 1001 is expected to stack into the first slot and show a count of
            // 2; removing code "i0" is expected to empty that slot.
            basic.AddFieldItem(new FieldItem { item = 1001, quantity = 1, fieldItemCode = "new" });
            Assert.Equal("2", Text(bag, "Inven_01/Label_Point"));
            basic.RemoveInventoryItem("i0");
            Assert.Equal("", Text(bag, "Inven_01/Label_Name"));
        }
    }

    /// <summary>
    /// The potential tap starts a cast, and an item tap during it must leave the popup shut.
    /// </summary>
    [Fact]
    public void ItemPopupStaysShutDuringACastAndTheSixthSlotIsLocked()
    {
        using (var host = new TestHost())
        {
            var basic = Join(host, m => m.Inventory["FieldItems"] = Items(1001));
            var popup = Ingame_Panel<Ingame_ItemPopup>.inst.gameObject;
            Assert.True(basic.transform.Find("Inventory/InvenScroll/Inven_06/Spr_Lock").gameObject.activeSelf);
            Assert.False(basic.transform.Find("Inventory/InvenScroll/Inven_05/Spr_Lock").gameObject.activeSelf);

            Click(basic, "FieldCommand/Potential", "OnUsePotential");
            Click(basic, "Inventory/InvenScroll/Inven_01", "OnClickHaveItem");
            Assert.False(popup.activeSelf);
            TestHost.Run(() => !MonoBehaviourInstance<CastingUI>.inst.IsOpened());
            // No function name is passed here, so the tap reuses OnClickHaveItem set by the
            // earlier tap on this slot.
            Click(basic, "Inventory/InvenScroll/Inven_01");
            Assert.True(popup.activeSelf);
        }
    }

    /// <summary>
    /// With 11 seconds left, the first tick must show "0:10" while the siren event plays; after
    /// StopFakeTimer, 60 more frames must not change the label.
    /// </summary>
    [Fact]
    public void StartNoticeRunsTheCountdownWithTheSirenAndShowsThePlace()
    {
        using (var host = new TestHost())
        {
            var basic = Join(host, m =>
            {
                m.LeftTime = 11;
                m.FieldType = 3;
            });
            basic.ReadyGame();
            TestHost.Run(() => Text(basic, "InfoCommand/LeftTime/Label_Time") == "0:10");
            Assert.True(Ingame_Panel<EventEffect>.inst.IsPlayingEvent());
            Assert.Equal(GameDB.fieldType.Find(3).Name, Text(basic, "InfoCommand/LeftTime/Label_Place"));
            basic.StopFakeTimer();
            TestHost.RunFrames(60);
            Assert.Equal("0:10", Text(basic, "InfoCommand/LeftTime/Label_Time"));
        }
    }

    /// <summary>
    /// The effects panel is switched off first, so its reactivation shows that the ready path ran.
    /// </summary>
    [Fact]
    public void ReadyInAStartedMatchStartsTheGameOnce()
    {
        using (var host = new TestHost())
        {
            var basic = Join(host, m => m.Started = true);
            string opened = LocalizationDB.Dynamic("통로가 개방되었습니다.");
            var effects = Ingame_Panel<EffectManager>.inst.gameObject;
            effects.SetActive(false);
            basic.ReadyGame();
            TestHost.Run(() => Text(basic, "ActionLog/Label") == opened);
            // A second start must not add a new log line: after five frames the label is still the
            // corridor-opening message.
            basic.StartGame(false);
            TestHost.RunFrames(5);
            Assert.Equal(opened, Text(basic, "ActionLog/Label"));
            Assert.True(effects.activeSelf);
        }
    }

    [Fact]
    public void BarsSlideBetweenFieldAndCombatAndReleaseTheActionLock()
    {
        using (var host = new TestHost())
        {
            var basic = Join(host);
            Transform field = basic.transform.Find("FieldCommand"), combat = basic.transform.Find("CombatCommand");
            // Fifteen frames let the opening slide finish; AutoChange then moves the field bar to
            // x 400 and the combat bar up to y 0.
            TestHost.RunFrames(15);
            basic.AutoChange();
            TestHost.RunFrames(15);
            Assert.Equal(400f, field.localPosition.x, 1);
            Assert.Equal(0f, combat.localPosition.y, 1);

            // Setting the action lock and toggling again slides both bars back and releases the
            // lock.
            basic.SetActiveAction(true);
            basic.AutoChange();
            TestHost.RunFrames(15);
            Assert.Equal(0f, field.localPosition.x, 1);
            Assert.Equal(-200f, combat.localPosition.y, 1);
            Assert.False(basic.GetActiveAction());
        }
    }

    [Fact]
    public void AttackPlaysTheServersFightAndRunAwayEndsTheBattle()
    {
        using (var host = new TestHost())
        {
            // With no search items, the search is expected to find a monster and switch the first
            // combat button to OnClickAttack1.
            var basic = Join(host, m => m.SearchItems.Clear());
            var game = Ingame.inst.game;
            Click(basic, "SearchCollider", "OnClickSearch");
            TestHost.Run(() => Get<UIButtonMessage>(basic, "CombatCommand/Button_01").functionName == "OnClickAttack1");
            Click(basic, "CombatCommand/Button_01");
            // The scripted fight is expected to leave the player at 90 and the monster at 70.
            TestHost.Run(() => game.gameStatus == GameContext.IngameStatus.Idle && Text(basic, "CharacterStatus/HealthObject/Label_Point") == "90 / 100");
            Assert.Equal("70 / 100", Text(Ingame_Panel<Ingame_EnemyInfo>.inst, "Spr_MainBG/Obj_EnemyInfo_Status/Obj_Health/Label_Point"));

            // This tap reuses OnClickSearch to start a second battle, and Button_03 runs away; the
            // server's monster health stays at 70.
            Click(basic, "SearchCollider");
            TestHost.Run(() => game.gameStatus == GameContext.IngameStatus.Battle);
            Click(basic, "CombatCommand/Button_03");
            TestHost.Run(() => game.gameStatus == GameContext.IngameStatus.Idle && basic.GetActiveSearch());
            Assert.Equal(70f, match.MonsterHealth);
        }
    }

    [Fact]
    public void SkillsCastThenCoolDownFromTheServersSkillStatus()
    {
        using (var host = new TestHost())
        {
            // No search items and monster class 0 make the search find the rival player, whom the
            // combat skill then targets.
            var basic = Join(host, m =>
            {
                m.SearchItems.Clear();
                m.SearchMonsterClass = 0;
            });
            var game = Ingame.inst.game;
            Click(basic, "FieldCommand/Potential", "OnUsePotential");
            // The potential enters FieldCasting straight away; its button is disabled by the
            // cooldown once the cast ends in Idle.
            Assert.Equal(GameContext.IngameStatus.FieldCasting, game.gameStatus);
            TestHost.Run(() => !Enabled(basic, "FieldCommand/Potential"));
            Assert.Equal(GameContext.IngameStatus.Idle, game.gameStatus);

            Click(basic, "SearchCollider", "OnClickSearch");
            TestHost.Run(() => game.gameStatus == GameContext.IngameStatus.Battle);
            Click(basic, "CombatCommand/Skill", "OnUseCombatSkill");
            TestHost.Run(() => !Enabled(basic, "CombatCommand/Skill") && game.gameStatus == GameContext.IngameStatus.Idle);
            Assert.Equal("Rival", match.Target);
            Assert.Equal(70f, (float)match.Opponent["health"]);

            // A new specialty is swapped in through the event manager, and the HUD must hand back
            // that same instance.
            var torpedo = new CharacterSpecialtyData(GameDB.specialty.Find(Specialty.HUMAN_TORPEDO), 0f, false);
            Ingame.inst.eventManager.OnChangeSkillButton(torpedo, "Torpedo", "");
            Assert.Same(torpedo, basic.GetCurrentSpecialtyData(Specialty.HUMAN_TORPEDO));
        }
    }

    [Fact]
    public void EquippingAnItemWithASkillStartsRestartsAndEndsIt()
    {
        using (var host = new TestHost())
        {
            // Two copies of 8401 and one 8321 give codes i0, i1 and i2; English is set so the
            // activated skill's name reads "Iron Fist".
            Join(host, m => m.Inventory["FieldItems"] = Items(8401, 8401, 8321));
            LocalizationDB.language = SupportLanguage.English;
            var events = Ingame.inst.eventManager;
            var seen = new List<string>();
            ItemSkillContext skill = null;
            events.OnItemSkillActivated += c => seen.Add((skill = c).GetSkillName());
            events.OnItemSkillUpdated += c => seen.Add(c == skill ? "update" : "?");
            events.OnItemSkillDeactivated += c => seen.Add(c == skill ? "off" : "?");
            Ingame_Socket.Instance.UseItem("i0");
            TestHost.Run(() => skill != null);
            Assert.InRange(skill.duration, 4f, 5f);
            // The wait ends only once both duration and cooldown have run down to zero.
            TestHost.Run(() => skill.duration + skill.cooltime == 0f);
            // Equipping the second copy should raise one update for the same skill, and the other
            // item should end it, making three events in all.
            Ingame_Socket.Instance.UseItem("i1");
            Ingame_Socket.Instance.UseItem("i2");
            TestHost.Run(() => seen.Count == 3);
            // After the skill ends, its new cooldown must be above zero and stay unchanged over
            // five frames.
            float left = skill.cooltime;
            TestHost.RunFrames(5);
            Assert.True(left > 0f && left == skill.cooltime);
            Assert.Equal(new[] { "Iron Fist", "update", "off" }, seen);
        }
    }

    [Fact]
    public void MoveOpensTheMapButNotDuringItsCooldownAndRestTogglesResting()
    {
        using (var host = new TestHost())
        {
            var basic = Join(host);
            var map = Ingame_Panel<Ingame_MiniMap>.inst;
            map.transform.Find("Map/Area_1");
            Click(basic, "FieldCommand/Button_01", "OnClickMoveBtn");
            // Area 1 is expected to show "2 / 0" once the map opens.
            TestHost.Run(() => Text(map, "Map/Area_1/Label_Count") == "2 / 0");
            // Picking area 2 moves the player there and closes the map; a move tap during the
            // cooldown must leave the map shut.
            Click(map, "Map/Area_2", "OnClickArea");
            TestHost.Run(() => Text(basic, "InfoCommand/LeftTime/Label_Place") == GameDB.fieldType.Find(2).Name);
            Assert.False(map.gameObject.activeSelf);
            Click(basic, "FieldCommand/Button_01");
            Assert.False(map.gameObject.activeSelf);

            var casting = MonoBehaviourInstance<CastingUI>.inst;
            // The rest panel's button starts resting, and a second tap on the HUD rest button
            // stops it.
            Click(basic, "FieldCommand/Button_02", "OnClickRestBtn");
            Assert.True(Ingame_Panel<Ingame_Rest>.inst.gameObject.activeSelf);
            Click(Ingame_Panel<Ingame_Rest>.inst, "Btn_Rest", "OnClickRest");
            Assert.True(casting.GetRestStatus());
            Click(basic, "FieldCommand/Button_02");
            TestHost.Run(() => !casting.GetRestStatus());
        }
    }

    [Fact]
    public void OtherButtonsOpenTheirPanelsLogsAreWrittenAndGiveUpAsksThenEndsTheMatch()
    {
        using (var host = new TestHost())
        {
            var basic = Join(host);
            // Remembering an area with an empty item list gives the remember box an entry before
            // its button is tapped.
            Ingame_Panel<Ingame_RememberBox>.inst.Remember("A", new List<FieldItem>());
            Click(basic, "FieldCommand/Button_03", "OnClickChangeStanceBtn");
            Click(basic, "InfoCommand/Chat/Btn_Chat", "OnClickChat");
            Click(basic, "InfoCommand/Alive/Btn_Alive", "OnClickAliveList");
            Click(basic, "FieldCommand/Remember/Btn_Rm", "OnClickRememberButton");
            Click(basic, "CharacterStatus/ProfileObject", "OnClickMyInfo");
            Assert.All(new Ingame_Panel[] { Ingame_Panel<Ingame_Stance>.inst, Ingame_Panel<ChattingManager>.inst, Ingame_Panel<Ingame_AliveList>.inst, Ingame_Panel<Ingame_RememberBox>.inst }, p => Assert.True(p.gameObject.activeSelf));
            Assert.Equal(string.Format(LocalizationDB.Dynamic("생존자 {0}명"), 2), Text(Ingame_Panel<Ingame_AliveList>.inst, "Label_Count"));
            Assert.Equal((string)match.Me["userNickname"], Text(MonoBehaviourInstance<IngameUIManager>.inst, "CharInfo/Label_Name"));

            // Each "(을)를" pair is resolved by the word before it: 빵 ends in a consonant and takes
            // 을, 사과 ends in a vowel and takes 를, in both the action log and the chat log.
            basic.MakeActionLog(AllLogType.LOG, "빵(을)를 줍고 사과(을)를 먹었다");
            Assert.EndsWith("빵을 줍고 사과를 먹었다", Text(basic, "ActionLog/Label"));
            Assert.EndsWith("빵을 줍고 사과를 먹었다", Text(Ingame_Panel<ChattingManager>.inst, "ScrollView/Label"));

            // Confirming the give-up popup must show the defeat title and set the mode to PLAYEND.
            Click(basic, "InfoCommand/Btn_GiveUp", "OnPopupGiveup");
            Assert.Contains(LocalizationDB.Dynamic("게임을 종료하시겠습니까?"), TestHost.PopupText);
            TestHost.TapPopup();
            TestHost.Run(() => Text(Ingame_Panel<Ingame_Result>.inst, "Label_Title") == LocalizationDB.Dynamic("패배"));
            Assert.Equal(GameMode.PLAYEND, GlobalData.ModeStatus);
            // The engine and the plugin flag are reset so BootToLobby can run again after the
            // match has ended.
            EngineHost.Reset();
            GameInitializeEntry_IntializePlugin.IsInitialized = false;
            host.BootToLobby();
        }
    }

    [Fact]
    public void TutorialGiveUpOffersTheRewardThenGoesToTheLobbyWithoutASocket()
    {
        using (var host = new TestHost())
        {
            host.BootToLobby();
            GlobalData.IsScenarioMode = true;
            try
            {
                // The in-game scene is loaded directly with a scenario manager and no socket, so
                // the HUD comes up in tutorial mode.
                GlobalData.LoadScene(SceneName.Ingame);
                new GameObject("ScenarioManager").AddComponent<Scenario.ScenarioManager>();
                var basic = Hud();
                Click(basic, "InfoCommand/Btn_GiveUp", "OnPopupGiveup");
                // In tutorial mode the give-up popup uses its own question with the clear reward.
                Assert.Contains(LocalizationDB.Dynamic("튜토리얼을 포기하시겠습니까? \\n튜토리얼을 클리어하면 [00A0FF]50다이아[-]를 받을 수 있습니다."), TestHost.PopupText);
                TestHost.TapPopup();
                // Confirming returns to the lobby, removes the scenario manager and still sets
                // PLAYEND.
                TestHost.Run(() => GlobalData.IsLoadedScene(SceneName.Lobby));
                Assert.Null(MonoBehaviourInstance<Scenario.ScenarioManager>.Instance);
                Assert.Equal(GameMode.PLAYEND, GlobalData.ModeStatus);
            }
            finally
            {
                // The static flag is cleared even if an assertion fails, so later tests do not
                // start in scenario mode.
                GlobalData.IsScenarioMode = false;
            }
        }
    }
}
