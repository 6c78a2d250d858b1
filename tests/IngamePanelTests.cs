/*
 * Drives the in-game scene through a test host and asserts what its panels show and do. Join boots
 * to the lobby, rejoins a battle through a new Ingame_Socket, waits for the in-game scene, and
 * then Scene builds a fresh UI hierarchy. Scene wires button messages and attaches every panel
 * component, and all later lookups go by path from the shared static root. Sync and Until block
 * the test until a socket round trip completes or a battle sequence is reached. Each test then
 * changes server data through the match object, calls the socket or panels, and checks labels,
 * sprites, the action log, the battle sequence and the game status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BlackSurvival.Model;
using GameServer;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using IngameStatus = GameContext.IngameStatus;
using Seq = BattleManager.Sequence;

public class IngamePanelTests
{
    /// <summary>
    /// Path prefixes under the UI root: the enemy panel, its status block, and the event banner
    /// slots, to which a slot index from 0 to 2 is appended.
    /// </summary>
    private const string Info = "Ingame_EnemyInfo/Spr_MainBG/", Status = Info + "Obj_EnemyInfo_Status/", Slot = "EventEffect/Anchor/EventStat_";
    /// <summary>
    /// Root of the most recently built scene. Scene replaces it on each call, so every lookup must
    /// come after Join or Scene has run.
    /// </summary>
    private static Transform root;

    // Joins a new match as from the lobby, then makes the in-game scene.
    private static TestHost Join(out IngameRoutes.Match match, bool intro = false)
    {
        var host = new TestHost();
        host.BootToLobby();
        // Clears flags and notifications left over from earlier tests; one test waits for exactly
        // one notification, so stale entries would break it.
        GlobalData.IsScenarioMode = false;
        GlobalData.NotiMessage.Clear();
        // The match is read from the server state, so tests can edit what the server will answer
        // on later searches and attacks.
        match = IngameRoutes.MatchOf(host.Server.State);
        new GameObject("Ingame_Socket").AddComponent<Ingame_Socket>().StartRejoinRoom(TestHost.Battle(), false, true, false);
        TestHost.Run(() => GlobalData.IsLoadedScene(SceneName.Ingame));
        Scene(intro);
        // Gives the newly attached components frames to run their start-up before the test acts.
        TestHost.RunFrames(20);
        return host;
    }

    // Joins with the given health and meets the stand-in's rival: searches find no items and no monsters.
    private static TestHost MeetRival(float health, out IngameRoutes.Match match)
    {
        TestHost host = Join(out match);
        match.SearchItems.Clear();
        match.SearchMonsterClass = 0;
        // Health is set on the server's copy of the player. The tests rely on 10 and 15 being low
        // enough to die to the rival and 100 being high enough to survive a counter.
        match.Me["characterAbility"]["health"] = health;
        Socket.Search();
        Until(Seq.Encounter);
        return host;
    }

    /// <summary>
    /// Builds the UI hierarchy. The intro flag only decides whether IntroEffect gets its component.
    /// </summary>
    private static void Scene(bool intro)
    {
        root = new GameObject("UI Root").transform;
        // Gives the profile texture a material before the panel components below are added.
        Find("Ingame_Basic/CharacterStatus/ProfileObject/Spr_Profile").GetComponent<UITexture>().material = new Material();
        // The result button is made by hand, with a sprite and a collider, and starts inactive;
        // the win tests wait for it to become active.
        var end = new GameObject("Btn_Result");
        end.transform.SetParent(Find("GameWinEffect"), false);
        end.AddComponent<UISprite>();
        end.AddComponent<BoxCollider2D>();
        end.SetActive(false);
        // Each button message targets the object at the first segment of its path, so a click
        // calls the named handler on that top-level panel.
        Button("GameWinEffect/Btn_Result", "OnClickEnd");
        Button("Ingame_MainCollider", "OnClickCloseCollider");
        Button("Ingame_StartEquip/SelectUI/Select_1", "OnClickFirst");
        Button("Ingame_StartEquip/SelectUI/Select_Non", "OnClickNon");
        // One stance button per CharacterStance value, found under the object named after the
        // value. The list is handed to the Ingame_Stance panel below.
        var stances = new List<CharacterStanceButton>();
        foreach (CharacterStance stance in Enum.GetValues(typeof(CharacterStance)))
        {
            stances.Add(Find("Ingame_Stance/" + stance).gameObject.AddComponent<CharacterStanceButton>());
            stances.Last().stance = stance;
        }
        // Template icon that the enemy panel uses for status entries; the enemy test reads the
        // sprite of the first child created under StatusGrid.
        var icon = new GameObject("StatusIcon");
        icon.AddComponent<UISprite>();
        foreach (Type type in new[] { typeof(PopUpControl), typeof(IngameUIManager), typeof(CastingUI), typeof(BackGroundMapEffect),
            typeof(DamageEffect), typeof(EffectManager), typeof(BloodEffect), typeof(EventEffect), typeof(InventoryRotate), typeof(Ingame_Basic),
            typeof(Ingame_EnemyInfo), typeof(BattleCharacter), typeof(Ingame_MainCollider), typeof(Ingame_Stance), typeof(Ingame_StartEquip),
            typeof(Ingame_Corpse), typeof(Ingame_RememberBox), typeof(Ingame_Result), typeof(GameWinEffect), typeof(IntroEffect) })
        {
            GameObject go = Find(type == typeof(PopUpControl) ? "PopUp" : type.Name).gameObject;
            // Deactivating before AddComponent defers the component's Awake until SetActive(true),
            // so the fields assigned just below are set before it runs.
            go.SetActive(false);
            // IntroEffect gets its component only when intro is requested, so without it the
            // object stays bare and no intro plays.
            Component component = type != typeof(IntroEffect) || intro ? go.AddComponent(type) : null;
            (component as Ingame_EnemyInfo)?.prefabStatus = icon;
            (component as Ingame_Stance)?.stanceButtons = stances;
            go.SetActive(true);
        }
    }

    private static void Button(string path, string function)
    {
        var message = Find(path).gameObject.AddComponent<UIButtonMessage>();
        // The target is the top-level ancestor of the path, matching how the scene's buttons are
        // wired above.
        message.target = Find(path.Split('/')[0]).gameObject;
        message.functionName = function;
    }

    private static Ingame_Socket Socket
    {
        get { return Ingame_Socket.Instance; }
    }

    private static PlayerContext Player
    {
        get { return Ingame.inst.player; }
    }

    private static IngameStatus Game
    {
        get { return Ingame.inst.game.gameStatus; }
    }

    private static Transform Find(string path)
    {
        return root.Find(path);
    }

    private static bool Active(string path)
    {
        return Find(path).gameObject.activeSelf;
    }

    private static string Text(string path)
    {
        return Find(path).GetComponent<UILabel>().text;
    }

    private static string SpriteName(string path)
    {
        return Find(path).GetComponent<UISprite>().spriteName;
    }

    private static void Click(string path)
    {
        Find(path).gameObject.SendMessage("OnClick");
    }

    private static string[] Log()
    {
        // Splits the action log label into non-empty lines. A null label text yields an empty
        // array, so tests can assert Empty on a fresh log.
        return Text("Ingame_Basic/ActionLog/Label")?.Split('\n').Where(line => line != "").ToArray() ?? new string[0];
    }

    private static void Open(Ingame_Panel panel)
    {
        // Waits for the opening fade to finish so assertions see the panel's settled state.
        panel.openPopup();
        TestHost.Run(() => !panel.isFading);
    }

    // A round trip on the socket: what was sent before it has been answered.
    private static void Sync(IngameRoutes.Match match)
    {
        bool done = false;
        // Started is set before Ready is sent. The callback flips done, so the loop ends only once
        // the server has answered everything queued before it.
        match.Started = true;
        Socket.Ready(wasStarted => done = true);
        TestHost.Run(() => done);
    }

    private static void Until(Seq sequence)
    {
        // Polls the battle manager each frame until it reaches the given sequence.
        TestHost.Run(() => BattleManager.Instance.GetSequence() == sequence);
    }

    private static BattleUserInfo Rival()
    {
        // A rival at 80 of 100 health named "Rival", so log lines and banners can be matched by
        // that name.
        return new BattleUserInfo(new EnemyInfomation { userNickname = "Rival", health = 80, maxHealth = 100, weaponType = 1 });
    }

    private static FightResult Hit(bool first, int damage)
    {
        // A damage result; first marks whether this side struck first, which decides the surprise
        // banner and the log order.
        return new FightResult { fightResultType = FightResultType.DAMAGED, damagedAmount = damage, firstAttack = first };
    }

    [Fact]
    public void EnemyPanelShowsMonsterAndPlayerAndSlides()
    {
        using var host = Join(out _);
        var panel = Ingame_Panel<Ingame_EnemyInfo>.inst;
        // Reads the status labels in a fixed order: name, health, level, then familiarity type.
        Func<string[]> labels = () => new[] { "Obj_Name/Label_Name", "Obj_Health/Label_Point", "Obj_Level/Label_Level", "Obj_Familiarity/Label_Type" }.Select(p => Text(Status + p)).ToArray();
        // Alphas of the six item box slots for the given child name, indexed 0 to 5.
        Func<string, float[]> box = name => Enumerable.Range(0, 6).Select(i => Find(Info + "Obj_ItemBox/Itembox_0" + i + name).GetComponent<UISprite>().alpha).ToArray();
        var drops = new DropItemInfo(new List<FieldItem> { new FieldItem { item = 2001 } }, 2);
        panel.SetupMonster(new MonsterInfomation { monsterClass = 3, health = 40, maxHealth = 100, dropItemInfo = drops });
        Assert.Equal(new[] { GameDB.monster.FindClass(3).GetName(), "40 / 100", "4", LocalizationDB.Dynamic("이빨") }, labels());
        Assert.False(Active(Status + "Obj_Familiarity/Mastery_Mark"));
        // With the monster's drop info only slots 1 and 2 show their random icon, and the others
        // stay hidden.
        Assert.Equal(new[] { 0f, 1f, 1f, 0f, 0f, 0f }, box("/Spr_Rand"));

        var gear = new Equipments { weapon = new FieldItem { item = 8324 }, head = new FieldItem { item = 2001 } };
        panel.SetupEnemy(new EnemyInfomation
        {
            userNickname = "Rival", health = 55, maxHealth = 100, weaponType = (int)WeaponType.GUN, familiarity = 120,
            FieldCharacterLevel = 7, woundedTypes = new List<WoundType> { (WoundType)1 }, equipments = gear,
        });
        Assert.Equal(new[] { "Rival", "55 / 100", "7", WeaponType.GUN.GetName() }, labels());
        // Familiarity 120 with a gun is expected to show the second mastery mark.
        Assert.Equal("Ingame_Status_Mastery_02", SpriteName(Status + "Obj_Familiarity/Mastery_Mark"));
        Assert.Equal("Ingame_Status_Wound_01", Find(Info + "StatusGrid").GetChild(0).GetComponent<UISprite>().spriteName);
        // With a weapon and a head item equipped, slots 0 and 1 are fully hidden and the rest are
        // half-transparent.
        Assert.Equal(new[] { 0f, 0f, 0.5f, 0.5f, 0.5f, 0.5f }, box("/Sprite"));

        // The health bar is expected to start near half full and, after about 34 frames, settle
        // near 0.3, matching 30 of 100.
        panel.PlaytDamageEffect(30, 100, 20);
        UISprite red = Find(Status + "Obj_Health/Health").GetComponent<UISprite>();
        TestHost.RunFrames(2);
        Assert.InRange(red.fillAmount, 0.48f, 0.5f);
        TestHost.RunFrames(32);
        Assert.InRange(red.fillAmount, 0.3f, 0.31f);

        panel.AppearUI();
        TestHost.RunFrames(10);
        // AppearUI slides the panel content to x = 270 within 10 frames, and DisappearUI moves the
        // panel itself to x = 540.
        Assert.Equal(270f, Find(Info).localPosition.x);
        panel.DisappearUI();
        TestHost.RunFrames(15);
        Assert.Equal(540f, panel.transform.localPosition.x);
    }

    [Fact]
    public void BackdropTapClosesPopupUnlessBlocked()
    {
        using var host = Join(out _);
        var corpse = Ingame_Panel<Ingame_Corpse>.inst;
        var result = Ingame_Panel<Ingame_Result>.inst;
        // Opening a popup raises the backdrop collider and switches the back key to closing.
        Open(corpse);
        Assert.True(Active("Ingame_MainCollider"));
        Assert.Equal(BackKeyStatus.CLOSE, GlobalData.BackKeyStatusInScence);
        Singleton<IngamePanelManager>.inst.openPanel(result);
        // While the result panel is open through the manager, a tap on the backdrop leaves the
        // corpse popup open.
        Click("Ingame_MainCollider");
        Assert.True(Active("Ingame_Corpse"));
        result.close();
        // Once the result panel is closed, the same tap closes the popup and the backdrop and
        // resets the back key.
        Click("Ingame_MainCollider");
        Assert.False(Active("Ingame_Corpse") || Active("Ingame_MainCollider"));
        Assert.Equal(BackKeyStatus.NONE, GlobalData.BackKeyStatusInScence);

        Open(corpse);
        Open(Ingame_Panel<Ingame_Stance>.inst);
        var collider = MonoBehaviourInstance<Ingame_MainCollider>.Instance;
        // CloseAllPopupPanel closes every open popup together with the backdrop; CloseAllPanel
        // also hides the basic HUD and the event banners.
        collider.CloseAllPopupPanel();
        Assert.False(Active("Ingame_Corpse") || Active("Ingame_Stance") || Active("Ingame_MainCollider"));
        collider.CloseAllPanel();
        Assert.False(Active("Ingame_Basic") || Active("EventEffect"));
    }

    [Fact]
    public void StanceChangesWhenServerAcceptsOrAtOnceOffline()
    {
        using var host = Join(out IngameRoutes.Match match);
        var panel = Ingame_Panel<Ingame_Stance>.inst;
        Func<string, bool> selected = stance => Active("Ingame_Stance/" + stance + "/Spr_Select");
        // The offence bonus label is filled before the panel has been opened.
        Assert.Equal("+15%", Text("Ingame_Stance/ATTACK/Label_Offence"));
        Open(panel);
        Assert.True(selected("NORMAL") && !selected("ATTACK"));
        Click("Ingame_Stance/ATTACK");
        // Online, the panel stays open after the tap until the server accepts the stance, then
        // closes and the match records ATTACK.
        Assert.True(panel.gameObject.activeSelf);
        TestHost.Run(() => !panel.gameObject.activeSelf);
        Assert.Equal("ATTACK", (string)match.Me["characterStance"]);
        Assert.True(selected("ATTACK") && !selected("NORMAL") && !Active("Ingame_MainCollider"));

        FieldCharacter me = Player.fieldCharacter;
        // Destroying the socket and adding a ScenarioManager makes the next change take the
        // offline path. The field character is restored after the swap so the panel still has a
        // player.
        Socket.DestroySocket(0f);
        new GameObject("Scenario").AddComponent<Scenario.ScenarioManager>();
        Player.fieldCharacter = me;
        Open(panel);
        Click("Ingame_Stance/HIDE");
        // Offline, the choice is applied and the panel closes within the same click.
        Assert.True(selected("HIDE") && !panel.gameObject.activeSelf);
    }

    [Fact]
    public void StartEquipSendsOneChoicePerOpening()
    {
        using var host = Join(out IngameRoutes.Match match);
        var panel = Ingame_Panel<Ingame_StartEquip>.inst;
        const string ui = "Ingame_StartEquip/SelectUI/";
        int sent = 0;
        // Counts equipment update events; each opening of the panel is expected to add exactly
        // one.
        Ingame.inst.eventManager.OnEquipmentsUpdated += e => sent++;
        // Ending the intro opens the start-equipment panel, which offers two weapons by item name
        // and picture.
        Ingame.inst.state.IntroEnd();
        TestHost.Run(() => !panel.isFading);
        Assert.Contains(GameDB.item.Find(8326).GetItemName(), Text(ui + "Select_1/Label_ItemText"));
        Assert.Contains(GameDB.item.Find(8324).GetItemName(), Text(ui + "Select_2/Label_ItemText"));
        Assert.NotNull(Find(ui + "Select_1").GetComponentInChildren<UITexture>().mainTexture);
        Click(ui + "Select_1");
        Sync(match);
        Assert.Equal(1, sent);
        Assert.Equal(8326, Player.equipments.weapon.item);
        Assert.False(panel.gameObject.activeSelf);

        // With empty equipment on the server and gun familiarity at 80.9, the panel offers a
        // single choice and moves the Non button 210 units right of Select_1.
        match.Equipments = new JObject();
        Player.fieldCharacter.familiarity[WeaponType.GUN] = 80.9f;
        Open(panel);
        Assert.False(Active(ui + "Select_2"));
        Assert.Equal(Find(ui + "Select_1").localPosition.x + 210f, Find(ui + "Select_Non").localPosition.x);
        Click(ui + "Select_Non");
        Sync(match);
        Assert.Equal(2, sent);
        Assert.Null(Player.equipments.weapon);

        Open(panel);
        // Closing by a backdrop tap still sends a choice, so the count reaches 3.
        Click("Ingame_MainCollider");
        Sync(match);
        Assert.Equal(3, sent);
    }

    [Fact]
    public void ServerBattlePlaysEndsAndDeadEnemyOpensCorpse()
    {
        using var host = Join(out IngameRoutes.Match match);
        match.SearchItems.Clear();
        // Monster class 3 makes the next search meet that monster instead of finding items.
        match.SearchMonsterClass = 3;
        Socket.Search();
        Until(Seq.Encounter);
        Assert.Equal(IngameStatus.Battle, Game);
        Assert.Equal("Ingame_Battle_Appear", SpriteName("EffectManager/BattleAppear"));
        // A state push arriving during the encounter is shown as one notification, does not
        // advance the battle, and adds nothing to the log.
        match.Push("state", new JObject { ["totalKill"] = 5 }).Wait();
        TestHost.Run(() => GlobalData.NotiMessage.Count == 1);
        TestHost.RunFrames(30);
        Assert.Equal(Seq.Encounter, BattleManager.Instance.GetSequence());
        Assert.Empty(Log());

        Socket.StartAttack(3, "", WeaponType.PUNCH);
        Until(Seq.Fighting);
        // During the fight the player's health reads 90 of 100. After it ends the monster shows 70
        // of 100, the log holds the 30 and 10 exchange, and the pushed kill count of 5 has been
        // applied.
        Assert.Equal("90 / 100", Text("Ingame_Basic/CharacterStatus/HealthObject/Label_Point"));
        Until(Seq.None);
        Assert.Equal("70 / 100", Text(Status + "Obj_Health/Label_Point"));
        string[] log = Log();
        Assert.True(log.Length == 2 && log[0].Contains("30") && log[1].Contains("10"));
        Assert.Equal(new[] { "30", "10" }, new[] { Text("DamageEffect/Label_Attack"), Text("DamageEffect/Label_Hit") });
        Assert.Equal(IngameStatus.Idle, Game);
        Assert.Equal(5, Player.totalKill);
        Assert.False(Active("BattleCharacter") || Active("Ingame_Corpse"));

        // With offence raised to 500 on the server, the next attack kills the monster and the
        // corpse panel opens with its name.
        match.Me["CharacterOffence"] = 500f;
        Socket.Search();
        Until(Seq.Encounter);
        Socket.StartAttack(3, "", WeaponType.PUNCH);
        TestHost.Run(() => Active("Ingame_Corpse"));
        Assert.Contains(GameDB.monster.GetName(3), Text("Ingame_Corpse/Label_Name"));
    }

    [Fact]
    public void DyingInTheRivalsAmbushEndsTheMatch()
    {
        using var host = MeetRival(10f, out _);
        // At 10 health, the next search lets the rival strike and ends the match, and the battle
        // is still returned by the host afterwards.
        Socket.Search();
        TestHost.Run(() => Ingame.inst.state.phase == IngameState.Phase.Ended);
        Assert.NotNull(TestHost.Battle());
    }

    [Fact]
    public void DyingInACounterAttackShowsTheResultOnlyAfterItPlays()
    {
        using var host = MeetRival(15f, out _);
        Socket.StartAttack(0, "Rival", WeaponType.PUNCH);
        TestHost.Run(() => Ingame.inst.state.phase == IngameState.Phase.Ended);
        // The match ends only once the counter-attack has played through to the None sequence.
        Assert.True(BattleManager.Instance.GetBattleMode() == BattleMode.CounterAttack && BattleManager.Instance.GetSequence() == Seq.None);
    }

    [Fact]
    public void AServerCloseIsToldAtOnceAndOkGoesToTheTitleWithoutTheSocket()
    {
        using var host = new TestHost();
        host.BootToLobby();
        new GameObject("PopUp").AddComponent<PopUpControl>();
        TestHost.Battle();
        new GameObject("Ingame_Socket").AddComponent<Ingame_Socket>().StartRejoinRoom(new BattleToken { token = "made up" }, true, true, false);
        // The popup is shown without waiting for any other step after the connection closes.
        TestHost.Run(() => TestHost.PopupShown);
        Assert.Contains(LocalizationDB.Dynamic("서버와의 연결이 끊어졌습니다."), TestHost.PopupText);
        TestHost.TapPopup();
        TestHost.Run(() => GlobalData.IsLoadedScene(SceneName.Title));
        // Tapping OK loads the title scene, and the socket instance is gone by then.
        Assert.Null(Ingame_Socket.Instance);
    }

    [Fact]
    public void SurpriseAttackAndForcedEndOfBattle()
    {
        using var host = Join(out _);
        BattleManager battle = BattleManager.Instance;
        // Takes a starting weapon first so the weapon-destroyed result below has a weapon to
        // remove.
        Socket.TakeStartEquip(WeaponType.PUNCH);
        TestHost.Run(() => Player.equipments.weapon != null);
        FightResult mine = Hit(false, 5);
        mine.weaponDestroyed = mine.weaponAlmostBroken = true;
        mine.woundedType = (WoundType)1;
        // The rival strikes first for 20, so the battle starts straight in Fighting with the
        // surprise sprite, and the log lists the rival, then 5, then 20.
        battle.Encounter(mine, Hit(true, 20), null, Rival(), WeaponType.PUNCH);
        Assert.Equal(Seq.Fighting, battle.GetSequence());
        Assert.Equal("Ingame_Battle_Surprise", SpriteName("EffectManager/BattleAppear"));
        Until(Seq.None);
        string[] log = Log();
        Assert.True(log.Length == 3 && log[0].Contains("Rival") && log[1].Contains("5") && log[2].Contains("20"));
        Assert.Null(Player.equipments.weapon);
        Assert.Contains((WoundType)1, Player.woundedTypes);
        // Waits until the third banner slot is shown; the three banners then appear in slot order:
        // weapon destroyed, weapon about to break, injury.
        TestHost.Run(() => Active(Slot + 2));
        Assert.Equal(new[] { "무기가 파괴되었습니다.", "무기가 곧 파괴됩니다.", "부상을 당했습니다." }.Select(LocalizationDB.Dynamic),
            Enumerable.Range(0, 3).Select(i => Text(Slot + i + "/Label")));

        int updates = 0;
        Ingame.inst.eventManager.OnEquipmentsUpdated += e => updates++;
        battle.Encounter(mine, Hit(true, 100), null, Rival(), WeaponType.PUNCH);
        TestHost.RunFrames(45);
        // Forcing the end 45 frames into a second battle still sends exactly one equipment update
        // and leaves no battle character or corpse on screen.
        battle.ForceEndBattle();
        TestHost.RunFrames(120);
        Assert.Equal(1, updates);
        Assert.True(Game == IngameStatus.Idle && battle.GetSequence() == Seq.None && !Active("BattleCharacter") && !Active("Ingame_Corpse"));
    }

    [Fact]
    public void EventBannersFillThreeSlotsAndPlayOnThreeSeconds()
    {
        using var host = Join(out _);
        var events = Ingame_Panel<EventEffect>.inst;
        events.AddNewEventEffect(EventEffectType.BAN_MAP_SIREN);
        events.AddNewEventEffect(EventEffectType.BROKEN_WEAPON);
        events.AddNewEventEffect(EventEffectType.HALF_BROKEN_WEAPON);
        // Four banners for three slots: the injury banner must wait until a slot frees.
        events.AddNewEventEffect(EventEffectType.INJURY, 2, "Rival", 25, (int)Specialty.THROW);
        Assert.True(events.IsPlayingEvent());
        TestHost.RunFrames(1);
        // The first banner is shown after one frame, while slot 1 only appears within the next 20
        // frames.
        Assert.Equal(LocalizationDB.Dynamic("곧 금지구역이 됩니다!"), Text(Slot + "0/Label"));
        Assert.False(Active(Slot + 1));
        TestHost.RunFrames(20);
        Assert.True(Active(Slot + 1) && Active(Slot + 2));

        // The injury text joins the nickname, the specialty name, the bold amount and the injury
        // message with spaces.
        string last = string.Join(" ", "Rival", GameDB.specialty.GetName(Specialty.THROW), "[b]25[/b]", LocalizationDB.Dynamic("부상을 당했습니다."));
        TestHost.Run(() => Text(Slot + "0/Label") == last);
        var clock = System.Diagnostics.Stopwatch.StartNew();
        Assert.True(events.IsPlayingEvent());
        TestHost.Run(() => !events.IsPlayingEvent());
        // Once the injury banner reaches slot 0, playback is expected to finish between 2.5 and
        // 3.5 seconds later.
        Assert.InRange(clock.Elapsed.TotalSeconds, 2.5, 3.5);
    }

    [Fact]
    public void RivalCountersThenKillingTheLastRivalWinsWithTheKills()
    {
        using var host = MeetRival(100f, out IngameRoutes.Match match);
        BattleManager battle = BattleManager.Instance;
        var result = Ingame_Panel<Ingame_Result>.inst;
        Assert.False(result.gameObject.activeSelf || Active("GameWinEffect"));
        Socket.StartAttack(0, "Rival", WeaponType.PUNCH);
        // At 100 health the player survives the rival's counter, which adds two log lines.
        TestHost.Run(() => battle.GetBattleMode() == BattleMode.CounterAttack);
        Until(Seq.None);
        Assert.Equal(2, Log().Length);

        match.Me["CharacterOffence"] = 500f;
        Socket.Search();
        // The next search lets the rival attack first; after that, the player's attack at offence
        // 500 kills the last rival and shows victory.
        TestHost.Run(() => battle.GetBattleMode() == BattleMode.SurpriseAttack);
        Until(Seq.None);
        Socket.Search();
        Until(Seq.Encounter);
        Socket.StartAttack(0, "Rival", WeaponType.PUNCH);
        TestHost.Run(() => SpriteName("GameWinEffect/Spr_Win_Text") == "Ingame_Win_Font_Victory_01");
        float shown = Time.time;
        // On victory the mode becomes PLAYEND, the basic HUD hides, and the speaker object shows;
        // the result button appears within 4 seconds.
        Assert.True(GlobalData.ModeStatus == GameMode.PLAYEND && !Active("Ingame_Basic") && Active("GameWinEffect/Obj_Speaker"));
        TestHost.Run(() => Active("GameWinEffect/Btn_Result"));
        Assert.True(Time.time - shown <= 4f);
        // Escape opens the result panel and hides the win effect; the kill label reads 1.
        EngineHost.PressKey(KeyCode.Escape);
        TestHost.RunFrames(1);
        Assert.True(result.gameObject.activeSelf && !Active("GameWinEffect"));
        Assert.Equal(string.Format(LocalizationDB.Dynamic("{0}킬"), 1), Text("Ingame_Result/Label_Kill"));
        result.close();
        // After the result panel is closed, tapping the button leaves it closed; only a fresh
        // GameWin makes the button open it again.
        Click("GameWinEffect/Btn_Result");
        Assert.False(result.gameObject.activeSelf);
        Assert.NotNull(TestHost.Battle());

        Ingame_Panel<GameWinEffect>.inst.GameWin();
        TestHost.Run(() => Active("GameWinEffect/Btn_Result"));
        Click("GameWinEffect/Btn_Result");
        Assert.True(result.gameObject.activeSelf);
    }

    [Fact]
    public void GameWinWaitsForTheRunningBattle()
    {
        using var host = Join(out _);
        BattleManager.Instance.Encounter(null, null, null, Rival(), WeaponType.PUNCH);
        // GameWin called during a battle leaves the game in Battle for a few frames, and the
        // victory text shows only after the game is back to Idle.
        Ingame_Panel<GameWinEffect>.inst.GameWin();
        TestHost.RunFrames(3);
        Assert.Equal(IngameStatus.Battle, Game);
        TestHost.Run(() => SpriteName("GameWinEffect/Spr_Win_Text") == "Ingame_Win_Font_Victory_01");
        Assert.Equal(IngameStatus.Idle, Game);
    }

    [Fact]
    public void IntroPlaysFromLobbyAndIsSkippedWhenARestartedAppResumes()
    {
        using (TestHost host = Join(out IngameRoutes.Match match, intro: true))
        {
            // With the intro added, the match is not started until the intro has finished.
            Assert.True(IntroEffect.Instance.IsPlaying);
            Assert.False(match.Started);
            TestHost.Run(() => IntroEffect.Instance == null);
            Assert.True(match.Started);
            Assert.Equal(IngameState.Phase.Playing, Ingame.inst.state.phase);
            Assert.False(Active("IntroEffect/Spr_Shade") || Active("IntroEffect/Spr_BgUp"));
            Assert.True(Active("Ingame_StartEquip"));
            // After the intro the start-equipment panel is open and the log holds the opening
            // message.
            Assert.Contains(LocalizationDB.Dynamic("통로가 개방되었습니다."), Log());

            // Resetting the engine and booting from the title resumes straight into the running
            // match: the intro is skipped, no start-equipment panel opens, and the log is empty.
            EngineHost.Reset();
            GameInitializeEntry_IntializePlugin.IsInitialized = false;
            TestHost.CreateTitleScene();
            TestHost.Run(() => GlobalData.IsLoadedScene(SceneName.Ingame));
            Scene(true);
            TestHost.Run(() => IntroEffect.Instance == null);
            Assert.Equal(IngameState.Phase.Playing, Ingame.inst.state.phase);
            Assert.False(Active("Ingame_StartEquip"));
            Assert.Empty(Log());

            // A second reset that rebuilds only the scene plays the intro again.
            EngineHost.Reset();
            Scene(true);
            TestHost.RunFrames(2);
            Assert.True(IntroEffect.Instance.IsPlaying);
        }
    }
}
