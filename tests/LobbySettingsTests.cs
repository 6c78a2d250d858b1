/*
 * Drives the lobby record and settings panels, plus several standalone lobby components, through a
 * test host. Lobby boots, collects Unity log messages, and builds Lobby_Main with its request,
 * refresher, layer and fade components. It then finds each panel by name, deactivates it and gives
 * it its component, and adds Lobby_Main last. Tap and Tab route clicks through UIButtonMessage to
 * the panel handlers, and Saved reads the server-side user record. Tests can therefore compare the
 * UI, the client's LobbyResult, the server state, popups and the active scene. The remaining tests
 * check the push handlers, the permission checker, fade curves, the skin-name tween and mask bars
 * on their own.
 */
using System.Collections.Generic;
using BlackSurvival.Model;
using GameServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LobbySettingsTests
{
    /// <summary>
    /// Path prefixes for the three option columns of the settings panel.
    /// </summary>
    const string Left = "Obj_Setting_Main_Options_Left/", Right = "Obj_Setting_Main_Options_Right/", Bottom = "Obj_Setting_Main_Options_Bottom/";
    /// <summary>
    /// Toggle buttons, each with On and Off children; exactly one of the pair is expected to be
    /// active.
    /// </summary>
    const string Problem = Bottom + "Obj_Setting_Info_Problem/Obj_YN_Detail_Problem", Bgm = Left + "Obj_Setting_BGM/Btn_YN_Setting_Status_Bgm",
        Fx = Left + "Obj_Setting_FX/Btn_YN_Setting_Status_FX", Search = Left + "Obj_Setting_Search/Btn_YN_Setting_Status_Search", Push = Right + "Obj_Setting_Push/Btn_YN_Push";

    /// <summary>
    /// Log lines captured from Application.logMessageReceived. xUnit creates a new instance per
    /// test, so each test starts with an empty list.
    /// </summary>
    readonly List<string> logs = new List<string>();
    GameObject main;
    Lobby_Setting_Main settings;
    Lobby_Tab_Record record;

    void Lobby(TestHost host)
    {
        host.BootToLobby();
        // Subscribing after boot keeps the boot's own messages out of the counts.
        Application.logMessageReceived += (text, stack, type) => logs.Add(text);
        new GameObject("PopUp").AddComponent<PopUpControl>();
        main = new GameObject("Lobby_Main");
        main.AddComponent<Lobby_Request_Manager>();
        main.AddComponent<Lobby_UIData_Refresher>();
        main.AddComponent<LayerControl>();
        var fade = main.AddComponent<Lobby_Fade>();
        fade.fadeObject = main.transform.Find("Obj_Fade").gameObject;
        fade.texture = fade.fadeObject.GetComponent<UITexture>();
        record = Panel<Lobby_Tab_Record>("Panel_Record");
        record.gameObject.AddComponent<Lobby_Tab_Control>();
        record.transform.Find("Obj_Recent").gameObject.AddComponent<Lobby_Tab_Record_Recent>();
        record.transform.Find("Obj_Score").gameObject.AddComponent<Lobby_Tab_Record_Score>();
        record.transform.Find("Tabs/Btn_Record_SCORE");
        settings = Panel<Lobby_Setting_Main>("Panel_Setting");
        settings.social = settings.transform.Find("Obj_Social").gameObject.AddComponent<Lobby_Setting_Device_Social>();
        settings.userInit = settings.transform.Find("Btn_Setting_UserInfo").gameObject;
        settings.transform.Find(Bottom + "Obj_Setting_Info_Forum/Obj_YN_Detail_Forum/Btn_Detail_Inven/Label");
        settings.btnPropertyFAQ = settings.transform.Find(Problem + "/Btn_YN_Detail_BackCollider").gameObject.AddComponent<ButtonProperty>();
        // The terms description is hidden up front so the access-terms test can wait for it to
        // become active.
        Panel<Lobby_Setting_Info_AccessTerms>("Panel_AccessTerms").transform.Find("Obj_AccessTerms_Desc").gameObject.SetActive(false);
        // Lobby_Main is added last and given the social component found on the settings panel.
        main.AddComponent<Lobby_Main>().socialMain = settings.social;
        TestHost.RunFrames(1);
    }

    T Panel<T>(string name) where T : Component
    {
        var panel = main.transform.Find(name).gameObject;
        // Deactivating before AddComponent defers the component's Awake. The panel stays hidden
        // until Show activates it through LayerControl.
        panel.SetActive(false);
        return panel.AddComponent<T>();
    }

    static void Show(Component panel)
    {
        MonoBehaviourInstance<LayerControl>.Instance.ShowPanel(panel.gameObject);
    }

    static void Click(Component panel, string path, string function)
    {
        var message = panel.transform.Find(path).GetComponent<UIButtonMessage>();
        message.target = panel.gameObject;
        message.functionName = function;
        // Sets the target and handler, then calls OnClick directly, so the handler runs within the
        // call.
        message.OnClick();
    }

    void Tap(string path)
    {
        Click(settings, path, "OnClickSettingMain");
    }

    void Tab(string name)
    {
        Click(record, "Tabs/Btn_Record_" + name, "OnClickRecord");
    }

    bool Selected(string name)
    {
        return record.transform.Find("Tabs/Btn_Record_" + name + "/Selected").gameObject.activeSelf;
    }

    bool On(string path)
    {
        return settings.transform.Find(path).gameObject.activeSelf;
    }

    static string L(string key)
    {
        return LocalizationDB.Dynamic(key);
    }

    static bool Saved(TestHost host, string key)
    {
        // Reads a flag from the server's user record, so tests check what was saved rather than
        // the client copy.
        return (bool)host.Server.State.User[key];
    }

    static string Scene
    {
        get { return SceneManager.GetActiveScene().name; }
    }

    static string Text(Component root, string path)
    {
        return root.transform.Find(path).GetComponent<UILabel>().text;
    }

    [Fact]
    public void RecordTabsShowRecentAndScoreAtOnceOrAfterTheRequest()
    {
        using var host = new TestHost();
        // Server-side ten-play count set before boot so the score tab has data to request.
        host.Server.State.User["carnivorousTenPlay"] = 5;
        Lobby(host);
        var recent = Lobby_Tab_Record_Recent.Instance.gameObject;
        var score = Lobby_Tab_Record_Score.Instance.gameObject;
        Show(record);
        Tab("RECENT");
        // The recent tab switches at once; its grid then fills with two entries from the server.
        Assert.True(recent.activeSelf && !score.activeSelf && Selected("RECENT") && !Selected("SCORE"));
        Assert.Equal(L("최근 게임"), Text(record, "Label_Record_Title"));
        TestHost.Run(() => recent.transform.Find("Scroll_Record_Recent/Grid").childCount == 2);
        Tab("SCORE");
        // The score tab stays hidden until its request returns, then shows rank 120 and its own
        // title.
        Assert.False(score.activeSelf);
        TestHost.Run(() => score.activeSelf);
        Assert.Equal(LocalizationDB.StringFormat("{0}위", 120), Text(score.transform, "Label_Rank"));
        Assert.Equal(L("내 지난 싸움을 확인하자"), Text(record, "Label_Record_Title"));

        // In both cases, not yet assigned with 0 plays and assigned with 5 plays, clearing the
        // ranking makes the score tab open at once with the no-record label.
        foreach (var (assigning, tenPlay) in new[] { (false, 0), (true, 5) })
        {
            Tab("RECENT");
            LobbyResult.isAssigningLeague = assigning;
            LobbyResult.carnivorousTenPlay = tenPlay;
            Lobby_Tab_Record_Score.Instance.ranking = null;
            Tab("SCORE");
            Assert.True(score.activeSelf && !recent.activeSelf && Selected("SCORE"));
            Assert.Equal(L("기록 없음"), Text(score.transform, "Label_Rank"));
        }

        Click(record, "Btn_Close", "OnClickRecord");
        Assert.False(record.gameObject.activeSelf);
    }

    [Fact]
    public void SettingsPanelShowsTheUsersSettingsAndRefreshesSocialOnClose()
    {
        using var host = new TestHost();
        Lobby(host);
        LobbyResult.user.bgm = false;
        LobbyResult.user.soundEffect = true;
        LobbyResult.user.receivePushMsg = false;
        GlobalData.SaveSearchOption(false);
        LobbyResult.helpshiftNotiCount = 1;
        LocalizationDB.SetLanguage(SupportLanguage.Japanese);
        Show(settings);

        // Pairs in order: BGM off shows Off, effects on shows On, search off shows Off, push off
        // shows Off, a notification count of 1 shows the new icon, and the user-info button is
        // visible.
        Assert.Equal(new[] { false, true, true, false, false, true, false, true, true, true },
            new[] { On(Bgm + "On"), On(Bgm + "Off"), On(Fx + "On"), On(Fx + "Off"), On(Search + "On"), On(Search + "Off"), On(Push + "On"), On(Push + "Off"), On(Bottom + "Obj_Setting_Info_Problem/Icon_New"), settings.userInit.activeSelf });
        Assert.Equal("日本語", Text(settings, Right + "Obj_Setting_Language/Btn_YN_Language/Label_Language"));
        Assert.Equal(L("네이버카페"), settings.lbForum.text);

        Tap("Btn_Setting_Close");
        Assert.False(settings.gameObject.activeSelf);
        // Closing the panel refreshes the social account label.
        Assert.Equal(L("계정 연동 안됨"), Text(settings.social, "Label_Account"));
        // Restores English so later tests start from the same language.
        LocalizationDB.SetLanguage(SupportLanguage.English);
    }

    [Fact]
    public void MusicAndEffectsGoThroughTheServerAndSearchEffectStaysLocal()
    {
        using var host = new TestHost();
        Lobby(host);
        GlobalData.SaveSearchOption(true);
        Show(settings);
        Tap(Bgm + "On");
        // BGM changes go through the server: the client flag changes only after the reply, the
        // saved value is false, the music stops, and a popup confirms.
        TestHost.Run(() => !LobbyResult.user.bgm);
        Assert.True(On(Bgm + "Off") && !SoundManager.Instance.IsPlaying_BGM());
        Assert.False(Saved(host, "bgm"));
        Assert.Contains(L("음악 설정이 변경되었습니다."), TestHost.PopupText);
        TestHost.TapPopup();

        Tap(Bgm + "Off");
        TestHost.Run(() => LobbyResult.user.bgm);
        Assert.True(On(Bgm + "On"));
        // Turning BGM back on restarts the lobby track.
        Assert.Equal("event:/BGM/Lobby", SoundManager.Instance.playingBGM);
        TestHost.TapPopup();

        Tap(Fx + "On");
        TestHost.Run(() => !LobbyResult.user.soundEffect);
        Assert.True(On(Fx + "Off") && !Saved(host, "soundEffect"));
        TestHost.TapPopup();

        Tap(Search + "On");
        // The search effect is stored locally, so it switches at once without waiting for a reply.
        Assert.True(On(Search + "Off") && !GlobalData.GetSearchOption());
    }

    [Fact]
    public void PushButtonsRegisterThroughTheAndroidHandlerAndSaveOnTheServer()
    {
        using var host = new TestHost();
        Lobby(host);
        Singleton<HelpShiftObject>.inst.isPushRegistered = false;
        LobbyResult.user.receivePushMsg = true;
        Show(settings);
        Tap(Push + "On");
        TestHost.Run(() => !LobbyResult.user.receivePushMsg);
        Assert.True(On(Push + "Off") && !Saved(host, "receivePushMsg"));
        // Turning push off saves false on the server and leaves the push registration untouched.
        Assert.False(Singleton<HelpShiftObject>.inst.isPushRegistered);

        Tap(Push + "Off");
        TestHost.Run(() => LobbyResult.user.receivePushMsg);
        Assert.True(On(Push + "On") && Saved(host, "receivePushMsg"));
        // Turning push on saves true, registers through the Android handler, and leaves the
        // loading overlay hidden.
        Assert.True(Singleton<HelpShiftObject>.inst.isPushRegistered && settings.GetComponent<ArchPushHandler_Android>().IsDone());
        Assert.False(main.transform.Find("Obj_Loading").gameObject.activeSelf);
    }

    [Fact]
    public void LanguageButtonRefusesTheCurrentOneElseSavesUnloadsAndGoesToTitle()
    {
        using var host = new TestHost();
        Lobby(host);
        LocalizationDB.SetLanguage(SupportLanguage.English);
        Show(settings);
        const string buttons = Right + "Obj_Setting_Language/Obj_YN_Detail_Language/Btn_Language_";
        Tap(buttons + "English");
        // Picking the current language is refused with a popup and changes nothing.
        Assert.Contains(L("같은 언어로 변경할 수 없습니다."), TestHost.PopupText);
        TestHost.TapPopup();

        Assert.NotEmpty(AssetBundles.Instance.GetLocalizedAssets());
        Tap(buttons + "Korean");
        Assert.Contains(L("정말로 언어 설정을 변경할까요?"), TestHost.PopupText);
        // A different language only asks for confirmation; the language stays English until the
        // popup is tapped.
        Assert.Equal(SupportLanguage.English, LocalizationDB.language);
        TestHost.TapPopup();
        TestHost.Run(() => TestHost.PopupShown);
        // After confirming, the server holds "ko", the preference holds "Korean", and a second
        // popup shows; tapping it loads the title and unloads localized assets.
        Assert.Equal("ko", (string)host.Server.State.User["appLanguageCode"]);
        Assert.Equal("Korean", PlayerPrefs.GetString("Language"));
        TestHost.TapPopup();
        TestHost.Run(() => Scene == SceneName.Title.ToString());
        Assert.Empty(AssetBundles.Instance.GetLocalizedAssets());
        LocalizationDB.SetLanguage(SupportLanguage.English);
    }

    [Fact]
    public void SubPanelsLinksInfoButtonsAndUserInfoResetDoWhatTheyShow()
    {
        using var host = new TestHost();
        Lobby(host);
        LobbyResult.helpshiftNotiCount = 2;
        Show(settings);
        foreach (var button in new[] { "Device", "Language", "Info_GameInfo", "Info_Forum", "Info_Problem" })
        {
            // Lengths over 8 pick the bottom column, so the three Info_ buttons ("Info_GameInfo"
            // has 13 characters) go to the bottom and Device and Language go to the right.
            var detail = (button.Length > 8 ? Bottom : Right) + "Obj_Setting_" + button + "/Obj_YN_Detail_" + StringUtil.GetLastIndexString("_" + button);
            settings.transform.Find(detail).gameObject.SetActive(false);
            GlobalData.BackKeyStatusInScence = BackKeyStatus.CLOSE;
            Tap("Btn_" + button);
            // Each button shows its detail object and resets the back key to NONE.
            Assert.True(On(detail) && GlobalData.BackKeyStatusInScence == BackKeyStatus.NONE);
        }

        // While the social event state is blocked, the FAQ tap is ignored and the notification
        // count stays at 2.
        settings.social.IsBlockEventState = true;
        Tap(Problem + "/Btn_YN_Detail_BackCollider");
        TestHost.RunFrames(15);
        Assert.True(On(Problem) && LobbyResult.helpshiftNotiCount == 2);
        settings.social.IsBlockEventState = false;
        Tap(Problem + "/Btn_YN_Detail_BackCollider");
        // Unblocked, the tap clears the count and both new icons, and the detail closes
        // afterwards.
        Assert.Equal(0, LobbyResult.helpshiftNotiCount);
        Assert.False(On(Bottom + "Obj_Setting_Info_Problem/Icon_New") || main.transform.Find("Btn_Main_Setting/Icon_New").gameObject.activeSelf);
        TestHost.Run(() => !On(Problem));

        Tap("Btn_Setting_Grade");
        Assert.Contains(L("준비중입니다."), TestHost.PopupText);
        TestHost.TapPopup();
        Tap("Btn_Setting_Credits");
        // Credits show 0 of 4 tasks cleared.
        TestHost.Run(() => Text(main.transform, "Panel_Credits/Label_Cleared") == LocalizationDB.StringFormat("클리어한 과제 {0}/{1}", 0, 4));
        foreach (var name in new[] { "NaverCafe", "Inven", "FAQ", "Report", "Suggest" })
        {
            Tap("Btn_Detail_" + name);
        }
        // Of the five links, two open a URL and three call Helpshift. Substring(12) strips the
        // twelve characters of "[Helpshift] ".
        Assert.Equal(2, logs.FindAll(l => l.StartsWith("Application.OpenURL: http")).Count);
        Assert.Equal(new[] { "showFAQs", "showConversation", "showConversation" },
            logs.FindAll(l => l.StartsWith("[Helpshift] show")).ConvertAll(l => l.Substring(12)));

        Tap("Btn_Setting_AccessTerms");
        var terms = Lobby_Setting_Info_AccessTerms.Instance;
        TestHost.Run(() => terms.transform.Find("Obj_AccessTerms_Desc").gameObject.activeSelf);
        Assert.Equal(LocalizationControl.GetTextData(eTextPath_01.Lobby_LUI, eTextPath_02.Setting_Info, "Terms_Desc"), Text(terms, "Obj_AccessTerms_Desc/Label_Terms_Desc"));
        Tap("Btn_Setting_Close");
        Assert.False(terms.gameObject.activeSelf || terms.transform.Find("Obj_AccessTerms_Desc").gameObject.activeSelf);

        string encrypted = GlobalData.GetEncryptedUserNum();
        long userNum = LobbyResult.user.userNum;
        // The user-info reset first shows a warning and changes nothing until the popup is tapped.
        Tap("Btn_Setting_UserInfo");
        Assert.Contains(L("경고"), TestHost.PopupText);
        TestHost.RunFrames(10);
        Assert.Equal(encrypted, GlobalData.GetEncryptedUserNum());
        TestHost.TapPopup();
        TestHost.Run(() => Scene == SceneName.Title.ToString());
        // After the reset the title scene is loaded, the encrypted user number is empty, and the
        // potential skills are cleared; booting again creates a different user.
        Assert.Empty(GlobalData.GetEncryptedUserNum());
        Assert.Empty(LobbyRoutes.Current.PotentialSkills);
        host.BootToLobby();
        Assert.NotEqual(encrypted, GlobalData.GetEncryptedUserNum());
        Assert.NotEqual(userNum, LobbyResult.user.userNum);
    }

    [Fact]
    public void RandomCodeResetOnlyWithTheCodeThePopupShows()
    {
        using var host = new TestHost();
        Lobby(host);
        string encrypted = GlobalData.GetEncryptedUserNum();
        var input = TestHost.Popup.Find("Input").GetComponent<UIInput>();
        PopUpControl.inst.InputPopup("", "확인", true, settings.ValidationInitRandomCode, null);
        input.value = "0";
        TestHost.TapPopup();
        // A wrong code is rejected with a popup, and the user stays in the lobby unchanged.
        Assert.Contains(L("코드 번호가 일치하지 않습니다."), TestHost.PopupText);
        TestHost.TapPopup();
        TestHost.RunFrames(10);
        Assert.Equal(SceneName.Lobby.ToString(), Scene);
        Assert.Equal(encrypted, GlobalData.GetEncryptedUserNum());

        PopUpControl.inst.InputPopup("", "확인", true, settings.ValidationInitRandomCode, null);
        // The popup shows the code it expects; entering that code resets the user and goes to the
        // title.
        Assert.Contains(PopUpControl.inst.randomCode, TestHost.PopupText);
        input.value = PopUpControl.inst.randomCode;
        TestHost.TapPopup();
        TestHost.Run(() => Scene == SceneName.Title.ToString());
        Assert.Empty(GlobalData.GetEncryptedUserNum());
    }

    [Fact]
    public void PushHandlersRegisterAndSaveThePushStateWithTheServer()
    {
        using var host = new TestHost();
        host.BootToLobby();
        Application.logMessageReceived += (text, stack, type) => logs.Add(text);
        var go = new GameObject("Push");
        var ios = go.AddComponent<ArchPushHandler_Ios>();
        ios.RegisterForPush();
        Assert.True(ios.IsDone());
        // Pausing leaves registration done; the second resume in a row starts a new registration
        // that completes with push saved as off.
        EngineHost.ApplicationPause(true);
        Assert.True(ios.IsDone());
        EngineHost.ApplicationPause(false);
        EngineHost.ApplicationPause(false);
        Assert.False(ios.IsDone());
        TestHost.Run(() => ios.IsDone());
        Assert.False(Saved(host, "receivePushMsg") || LobbyResult.user.receivePushMsg);
        EngineHost.ApplicationPause(false);
        // A further resume does not repeat it, so the push state is sent only once.
        Assert.True(ios.IsDone());
        Assert.Single(logs.FindAll(l => l.Contains("ModifyPushState")));
    }

    [Fact]
    public void AccountPermissionFollowsThePlayersAnswer()
    {
        using var host = new TestHost();
        var bridge = ArchAndroidLibsBridge.Instance;
        var checker = SingletonMonoBehaviour<ArchPermissionChecker>.Instance;
        var answers = new List<bool>();
        bridge.playerAnswer = ArchAndroidPermissions.StatusResponse.PERMISSION_DENIED;
        // A denied answer is reported as false and grants nothing; a later granted answer is
        // reported as true and the permission then holds.
        checker.AskPermission_Accounts(answers.Add);
        Assert.False(checker.HasPermission_Accounts());
        bridge.playerAnswer = ArchAndroidPermissions.StatusResponse.PERMISSION_GRANTED;
        checker.AskPermission_Accounts(answers.Add);
        Assert.Equal(new[] { false, true }, answers);
        Assert.True(checker.HasPermission_Accounts());
    }

    [Fact]
    public void FadeMovesAlphaByTheCurveCallsBackAndRefusesWhileFading()
    {
        using var host = new TestHost();
        var fade = new GameObject("Fade").AddComponent<Lobby_Fade>();
        fade.fadeObject = fade.transform.Find("Texture").gameObject;
        fade.texture = fade.fadeObject.GetComponent<UITexture>();
        fade.fadeObject.SetActive(false);
        var alphas = new List<float>();
        int called = 0;
        fade.FadeIn(1f, Lobby_Fade.Curve.EaseIn, () => called++);
        // FadeOut is refused while the fade-in runs, so its callback never adds 10 and called ends
        // at 1.
        fade.FadeOut(1f, Lobby_Fade.Curve.Linear, () => called += 10);
        Assert.True(fade.IsFading && fade.fadeObject.activeSelf);
        TestHost.Run(() =>
        {
            alphas.Add(fade.texture.alpha);
            return called > 0;
        });
        Assert.Equal(1, called);
        // The one-second fade takes 30 to 32 frames, and sample i is expected to equal
        // cos(i·π/60); for example, sample 15 gives about 0.707.
        Assert.InRange(alphas.Count, 30, 32);
        for (int i = 0; i < 30; i++)
        {
            Assert.Equal(Mathf.Cos(i * Mathf.PI / 60f), alphas[i], 3);
        }
        Assert.False(fade.IsFading || fade.fadeObject.activeSelf);

        // FadeOutIn ends nearly transparent and inactive, while a plain FadeOut ends nearly opaque
        // and active.
        fade.FadeOutIn(0.2f, 0.2f, Lobby_Fade.Curve.SmoothStep, () => called++);
        TestHost.Run(() => called > 1);
        Assert.True(fade.texture.alpha < 0.05f && !fade.fadeObject.activeSelf);

        fade.FadeOut(0.2f, Lobby_Fade.Curve.Expo, () => called++);
        TestHost.Run(() => called > 2);
        Assert.True(fade.texture.alpha > 0.95f && fade.fadeObject.activeSelf);
    }

    static void Near(float[] expected, params float[] actual)
    {
        // Compares to four decimals and checks only as many values as expected holds.
        for (int i = 0; i < expected.Length; i++)
        {
            Assert.Equal(expected[i], actual[i], 4);
        }
    }

    [Fact]
    public void SkinNameScrollsByTheLabelWidth()
    {
        using var host = new TestHost();
        var anim = new GameObject("SkinName").AddComponent<Lobby_SkinName_Anim>();
        var tween = anim.gameObject.AddComponent<TweenTransform>();
        anim.skinName_Label = anim.transform.Find("Label").GetComponent<UILabel>();
        anim.from = anim.transform.Find("From");
        anim.to = anim.transform.Find("To");
        anim.skinName_Label.width = 200;
        anim.Init();
        // At width 200 the ends sit at ±22 with a 2.2 second duration; after Init_Observer they
        // sit at ±52 with 5.2 seconds, so the duration is one tenth of the offset in both cases.
        Near(new[] { 22f, -22f, 2.2f }, anim.from.localPosition.x, anim.to.localPosition.x, tween.duration);
        anim.Init_Observer();
        Near(new[] { 52f, -52f, 5.2f }, anim.from.localPosition.x, anim.to.localPosition.x, tween.duration);
        anim.skinName_Label.width = 160;
        anim.Init();
        // At width 160 there is nothing to scroll, so both ends and the duration are zero.
        Near(new[] { 0f, 0f, 0f }, anim.from.localPosition.x, anim.to.localPosition.x, tween.duration);
    }

    [Fact]
    public void MaskBarsHideOnWideScreensElseBorderTheDesignArea()
    {
        using var host = new TestHost();
        var root = new GameObject("UI Root").AddComponent<UIRoot>();
        root.manualWidth = 960;
        var mask = root.transform.Find("Mask").gameObject.AddComponent<ArchMaskAspect>();
        mask.top = root.transform.Find("Mask/Top").GetComponent<UITexture>();
        mask.bottom = root.transform.Find("Mask/Bottom").GetComponent<UITexture>();
        TestHost.RunFrames(1);
        // At a manual width of 960, both bars stay hidden.
        Assert.False(mask.top.gameObject.activeSelf || mask.bottom.gameObject.activeSelf);

        root.manualWidth = 1024;
        root.manualHeight = 480;
        mask.arrangeFactor = 0.2f;
        TestHost.RunFrames(1);
        // At 1024 by 480 with a factor of 0.2, the top bar sits at (512, 16) with a size of 1024
        // by 128, and the bottom bar sits at y = -592.
        Assert.True(mask.top.gameObject.activeSelf && mask.bottom.gameObject.activeSelf);
        Assert.Equal((512f, 16f, 1024, 128), (mask.top.transform.localPosition.x, mask.top.transform.localPosition.y, mask.top.width, mask.top.height));
        Assert.Equal(-592f, mask.bottom.transform.localPosition.y);
    }
}
