/*
 * End-to-end tests of the title scene's startup chain against a local game server. Each test makes
 * a TestHost, calls Logs, calls Start, then drives frames with TestHost.Run, tapping popups until
 * the lobby loads or an expected popup stays open. Assertions read captured log messages, UI
 * labels, the server's recorded state and the static LobbyResult. Static state outlives a test and
 * is reset before use or restored in finally blocks: the plugin flag, the fallback flag, the
 * StartupRoutes switches and the API URL override.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using GameServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartupTests
{
    /// <summary>
    /// Passed to ApiConstants.SetServerUrl where a test needs every request to fail;
    /// SetServerUrl(null) later clears that override.
    /// </summary>
    const string ClosedServer = "http://127.0.0.1:1";

    /// <summary>
    /// Only messages logged after this subscription are caught, so call it before the step under
    /// test; the stack trace and log type are dropped.
    /// </summary>
    static List<string> Logs()
    {
        var logs = new List<string>();
        Application.logMessageReceived += (condition, stackTrace, type) => logs.Add(condition);
        return logs;
    }

    // A fresh start of the app in this world (a new process for the static plugin flag).
    static SceneTitle Start(ServerState server, bool termsAgreed = true)
    {
        // Clearing the static flag makes the plugin step run again; termsAgree on the server's
        // user record decides whether the terms panel opens.
        GameInitializeEntry_IntializePlugin.IsInitialized = false;
        server.User["termsAgree"] = termsAgreed;
        return TestHost.CreateTitleScene();
    }

    // Runs until the lobby is loaded, tapping OK on each popup; gives the popups' texts.
    static List<string> RunToLobby(Action eachFrame = null, int paceMs = 0)
    {
        var popups = new List<string>();
        // Per frame: the callback runs first, then any open popup is recorded and tapped OK, then
        // the optional sleep paces real time. Run fails the test if the lobby has not loaded
        // within 60 real seconds.
        TestHost.Run(() =>
        {
            eachFrame?.Invoke();
            if (TestHost.PopupShown)
            {
                popups.Add(TestHost.PopupText);
                TestHost.TapPopup();
            }
            Thread.Sleep(paceMs);
            return SceneManager.GetActiveScene().name == SceneName.Lobby.ToString();
        }, 60f);
        return popups;
    }

    /// <summary>
    /// Accepts the raw key or its localized text, so the check holds whether or not the text table
    /// is loaded.
    /// </summary>
    static bool Shows(string key, string text)
    {
        return text == key || text == LocalizationDB.Dynamic(key);
    }

    [Fact]
    public void TitleSceneRunsTheChainToTheLobby()
    {
        using (var host = new TestHost())
        {
            var logs = Logs();
            var title = Start(host.Server.State);
            var sub = title.UIPanel.Find("Label_SubText").GetComponent<UILabel>();
            var bar = title.UIPanel.Find("ProgressBar").GetComponent<UIProgressBar>();
            var subTexts = new List<string>();
            var progress = new List<float>();
            RunToLobby(() =>
            {
                subTexts.Add(sub.text);
                progress.Add(bar.value);
            });

            // Status lines are logged with the prefix "[SceneTitle] ", which is 13 characters
            // long, hence Substring(13).
            string[] keys = { "게임을 초기화하고 있습니다.", "업데이트 정보를 확인 중입니다.", "로그인 중입니다.", "게임 정보를 불러오고 있습니다." };
            var titles = logs.Where(x => x.StartsWith("[SceneTitle] ")).Select(x => x.Substring(13)).ToList();
            Assert.Equal(keys.Length, titles.Count);
            // Zip pairs keys and logged titles by position, so the order is checked too; the
            // failure message is the actual text.
            Assert.All(keys.Zip(titles), x => Assert.True(Shows(x.First, x.Second), x.Second));

            // Matches a download progress label such as "1.50/12.00MB (12%)".
            Assert.Contains(subTexts, x => Regex.IsMatch(x, @"^\d+\.\d\d/\d+\.\d\dMB \(\d+%\)$"));
            Assert.Contains(subTexts, x => Shows("텍스트 정보를 업데이트하고 있습니다.", x));
            // The bar must sit at exactly 0.8 on some frame and end at 1.
            Assert.Contains(0.8f, progress);
            Assert.Equal(1f, progress.Last());

            // Expects one downloaded .unity3d file per bundle directory on the server.
            Assert.Equal(Directory.GetDirectories(host.Server.State.BundlesDir).Length,
                Directory.GetFiles(BlackSurvival.Model.AssetBundle.AssetBundlePath, "*.unity3d").Length);
            Assert.True(SingletonMonoBehaviour<GameDBLoader>.Instance.isInitialized);
            Assert.Equal((long)host.Server.State.User["userNum"], LobbyResult.user.userNum);
            Assert.Equal(host.Server.State.SessionKey, (string)host.Server.State.Session["sessionKey"]);
        }
    }

    [Fact]
    public void UpdateCheckFollowsTheFallbackAndASecondStartDownloadsNothing()
    {
        using (var host = new TestHost())
        using (var fallback = ServerHost.Start())
        {
            // Clears the private static fallback flag through reflection. The host server's
            // BaseUrl then sends the update check to the second server. Login therefore happens on
            // the fallback server, and the host server never gets a session key.
            typeof(GameInitializeEntry_InitApp).GetField("isUnderFallback", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            host.Server.State.BaseUrl = fallback.Url;
            Start(fallback.State);
            var popups = RunToLobby();

            Assert.Equal(fallback.Url, ApiConstants.RootHttpsUrl);
            Assert.Null(host.Server.State.SessionKey);
            Assert.NotNull(fallback.State.SessionKey);
            Assert.Single(popups);
            // The single popup ends with the download size in MB inside the label's color tags.
            Assert.Matches(@"\[E82C0C\]\d+\.\d\dMB\[-\]$", popups[0]);

            // Second start in a fresh engine world with the same data folder: the bundles are
            // already on disk, so there are no popups and no downloader log lines.
            EngineHost.Reset();
            var logs = Logs();
            Start(fallback.State);
            Assert.Empty(RunToLobby());
            Assert.DoesNotContain(logs, x => x.StartsWith("[AssetBundleDownloader]"));
            Assert.True(SingletonMonoBehaviour<GameDBLoader>.Instance.isInitialized);
        }
    }

    [Fact]
    public void PluginsBindAndStartOnceAndASecondRunIsDoneAtOnce()
    {
        using (var host = new TestHost())
        {
            var logs = Logs();
            Start(host.Server.State);
            // One frame is enough for the plugin step to create these objects.
            TestHost.RunFrames(1);
            foreach (var name in new[] { "SoundLoader", "BadWordController", "IRV_Object", "CrashlyticsInit", "FabricInit" })
            {
                Assert.NotNull(GameObject.Find(name));
            }

            RunToLobby();
            var sound = MonoBehaviourInstance<SoundLoader>.inst;
            // With the static flag already set, a new entry completes at once and keeps the
            // existing SoundLoader. "[FB] ActivateApp" is logged once over the whole run.
            var again = new GameInitializeEntry_IntializePlugin();
            again.Start();
            Assert.True(again.IsDone());
            Assert.Same(sound, MonoBehaviourInstance<SoundLoader>.inst);
            Assert.Single(logs, x => x == "[FB] ActivateApp");
        }
    }

    [Fact]
    public void HackToolRunningIsReportedAndTheStepWaitsForThePopup()
    {
        using (var host = new TestHost())
        {
            var logs = Logs();
            // Copies /bin/sleep under this name and runs it for 60 seconds so that a process with
            // that path exists. This needs a system with /bin/sleep. The finally block kills it.
            var exe = Path.Combine(host.DataPath, "gameguardian");
            Directory.CreateDirectory(host.DataPath);
            File.Copy("/bin/sleep", exe);
            var tool = Process.Start(exe, "60");
            try
            {
                // Cleared so that the later null check shows the chain did not go on to load tasks
                // while the popup was open.
                LobbyResult.taskSummaries = null;
                Start(host.Server.State);
                // The hack popup is recognized by its message suffix; any other popup is tapped
                // until it appears.
                Func<bool> hackPopup = () => TestHost.PopupShown && TestHost.PopupText.EndsWith(ArchHackProcessDetector.popupMessage);
                TestHost.Run(() =>
                {
                    if (TestHost.PopupShown && !hackPopup())
                    {
                        TestHost.TapPopup();
                    }
                    return hackPopup();
                });
                // Waits until the server has recorded a report naming the executable, then runs 30
                // more frames to show the step is still waiting.
                TestHost.Run(() => host.Server.State.HackReports.Contains(exe));
                TestHost.RunFrames(30);

                Assert.True(hackPopup());
                Assert.Null(LobbyResult.taskSummaries);
                Assert.Contains("[Event] Abuse: " + exe + " / title", logs);
                TestHost.TapPopup();
                RunToLobby();
            }
            finally
            {
                tool.Kill();
                tool.WaitForExit();
            }
        }
    }

    [Fact]
    public void RefusedLoginWaitsForItsPopupAndOkLogsInOnce()
    {
        using (var host = new TestHost())
        {
            var logs = Logs();
            Start(host.Server.State);
            // Saving an unknown user number makes the login be refused. count finds log lines
            // containing a quote followed by the text, such as a JSON field name or value. Other
            // popups are tapped until the refusal is logged.
            GlobalData.SaveEncryptedUserNum("unknown");
            Func<string, int> count = x => logs.Count(y => y.Contains("\"" + x));
            TestHost.Run(() =>
            {
                if (TestHost.PopupShown && count("no such user") == 0)
                {
                    TestHost.TapPopup();
                }
                return TestHost.PopupShown && count("no such user") == 1;
            });
            // Two seconds of engine time pass with 5 ms sleeps per frame. The popup must still be
            // open, and no successful login or promotion data may be logged.
            var until = Time.time + 2f;
            TestHost.Run(() =>
            {
                Thread.Sleep(5);
                return Time.time >= until;
            });

            Assert.True(TestHost.PopupShown);
            Assert.Equal(0, count("sessionKey") + count("smallSizeImage"));
            RunToLobby();
            // Tapping OK logs in exactly once, and the refusal is not repeated.
            Assert.Equal(1, count("no such user"));
            Assert.Equal(1, count("sessionKey"));
        }
    }

    [Fact]
    public void TermsNotAgreedShowThePanelAndBothTogglesSendModifyThenPromotionsAndTasks()
    {
        using (var host = new TestHost())
        {
            var title = Start(host.Server.State, false);
            var terms = title.UIPanel.Find("Panel_AccessTerms");
            var sub = title.UIPanel.Find("Label_SubText").GetComponent<UILabel>();
            TestHost.Run(() =>
            {
                if (TestHost.PopupShown)
                {
                    TestHost.TapPopup();
                }
                return terms.gameObject.activeSelf;
            });
            // Each label must show the localized text, not the raw "Lobby_LUI/Setting_Info/..."
            // path.
            foreach (var part in new[] { "Terms_Desc", "Personal_Desc" })
            {
                var label = terms.Find(part == "Terms_Desc" ? "Scroll_AccessTerms_Desc/Table_AccessTerms_Desc/Label_AccessTerms_Desc"
                    : "Scroll_AccessTerms_PrivacyPolicy_Desc/Table_AccessTerms_PrivacyPolicy_Desc/Label_AccessTerms_PrivacyPolicy_Desc").GetComponent<UILabel>();
                Assert.Equal(LocalizationControl.GetTextData(eTextPath_01.Lobby_LUI, eTextPath_02.Setting_Info, part), label.text);
                Assert.NotEqual("Lobby_LUI/Setting_Info/" + part, label.text);
            }

            // One toggle alone neither closes the panel nor changes the server's termsAgree.
            terms.Find("Toggle_AccessTerms").gameObject.SendMessage("OnClick");
            TestHost.RunFrames(30);
            Assert.True(terms.gameObject.activeSelf);
            Assert.False((bool)host.Server.State.User["termsAgree"]);

            // With requests failing, the second toggle closes the panel and the request shows the
            // retry text. Clearing the override lets the retry succeed.
            ApiConstants.SetServerUrl(ClosedServer);
            terms.Find("Toggle_AccessTerms_PrivacyPolicy").gameObject.SendMessage("OnClick");
            TestHost.Run(() => Shows("재시도중, 네트워크 연결을 확인해주세요.", sub.text) && !terms.gameObject.activeSelf);
            ApiConstants.SetServerUrl(null);
            RunToLobby();

            Assert.True((bool)host.Server.State.User["termsAgree"]);
            Assert.True(LobbyResult.user.termsAgree);
            // After agreement, the promotions come back in order with ids 0 to 2, and the tasks
            // match the server's list.
            Assert.Equal(NoticeType.NORMAL, LobbyResult.promotionNoticeList[0].type);
            Assert.Equal(new[] { "Lobby_Promotion_Notice_Small.png", "Lobby_Promotion_1_Small.png", "Lobby_Promotion_2_Small.png" },
                LobbyResult.promotionNoticeList.Select(x => x.smallSizeImage));
            Assert.Equal(new[] { 0, 1, 2 }, LobbyResult.promotionNoticeList.Select(x => x.id));
            Assert.Equal(host.Server.State.Tasks.Select(x => (int)x["taskNum"]), LobbyResult.taskSummaries.Select(x => x.taskNum));
        }
    }

    [Fact]
    public void InitFailingRetriesFiveTimesThenAsksAndInitAppRunsTheChainAgain()
    {
        using (var host = new TestHost())
        {
            var logs = Logs();
            var title = Start(host.Server.State);
            // Every request fails from here on, until the override is cleared below.
            ApiConstants.SetServerUrl(ClosedServer);
            Func<int> failures = () => logs.Count(x => x.StartsWith("[Event] InitFailed"));

            TestHost.Run(() => TestHost.PopupShown);
            // Six failure events (the first try plus five retries) and at least five seconds of
            // engine time must pass before the question popup.
            Assert.Equal(6, failures());
            Assert.True(Time.time >= 5f);
            // PopupText is "title / message", so element 1 is the message; the key holds a literal
            // backslash-n.
            Assert.True(Shows("업데이트 정보 요청에 실패했습니다.\\n다시 시도하시겠습니까?", TestHost.PopupText.Split(" / ")[1]));

            // OK runs six more attempts (12 in total); Cancel then logs Application.Quit. After
            // the override is cleared, InitApp runs the chain again to the lobby.
            TestHost.TapPopup();
            TestHost.Run(() => TestHost.PopupShown);
            Assert.Equal(12, failures());
            TestHost.TapPopup(false);
            Assert.Contains("Application.Quit", logs);

            ApiConstants.SetServerUrl(null);
            title.InitApp();
            RunToLobby();
        }
    }

    [Fact]
    public void MissingRequiredBundleOrRecommendedUpdateQuits()
    {
        // Keys are bundle directory names to leave out. The empty key leaves all bundles in but
        // turns on UpdateRecommended, so the update question is expected.
        var cases = new Dictionary<string, string>
        {
            ["SoundVoice"] = "다운로드 가능한 음성팩 정보 요청 실패",
            ["TextAtlas"] = "다운로드 가능한 텍스트이미지팩 정보 요청 실패",
            ["ScenarioText"] = "다운로드 가능한 시나리오팩 정보 요청 실패",
            [""] = "새로운 버전이 있습니다.\\n업데이트 하시겠습니까?",
        };
        using (var host = new TestHost())
        {
            try
            {
                foreach (var c in cases)
                {
                    // Builds a per-case folder of symbolic links to every server bundle except the
                    // omitted one, served by its own ServerHost.
                    var dir = Path.Combine(host.DataPath, "bundles-" + c.Key);
                    Directory.CreateDirectory(dir);
                    foreach (var bundle in Directory.GetDirectories(host.Server.State.BundlesDir).Where(x => Path.GetFileName(x) != c.Key))
                    {
                        Directory.CreateSymbolicLink(Path.Combine(dir, Path.GetFileName(bundle)), bundle);
                    }
                    StartupRoutes.UpdateRecommended = c.Key == "";
                    using (var server = ServerHost.Start(dir))
                    {
                        EngineHost.Reset();
                        var logs = Logs();
                        Start(server.State);
                        ApiConstants.SetServerUrl(server.Url);
                        TestHost.Run(() => TestHost.PopupShown);
                        Assert.True(Shows(c.Value, TestHost.PopupText.Split(" / ")[1]), c.Key);

                        // A missing bundle is answered with OK and the update question with
                        // Cancel; both must end in Application.Quit.
                        TestHost.TapPopup(c.Key != "");
                        TestHost.RunFrames(5);
                        Assert.Contains("Application.Quit", logs);
                    }
                }
            }
            finally
            {
                // Restored even when an assertion fails, since the flag is static.
                StartupRoutes.UpdateRecommended = false;
            }
        }
    }

    [Fact]
    public void FailedDownloadSwitchesCdnOnceThenShowsItsPopup()
    {
        using (var host = new TestHost())
        {
            var logs = Logs();
            var failed = "리소스 다운로드에 실패했습니다.\\n네트워크 연결을 확인해주세요.";
            // Route prefixes: "/cdn" answers slowly and "/cdn-aws" fails. On each failure popup,
            // the failing prefix moves from "/cdn-aws" to "/cdn", then to none. The Atlas
            // preference must still be unset at that point. Each frame sleeps 10 ms.
            StartupRoutes.SlowCdn = "/cdn";
            StartupRoutes.FailingCdn = "/cdn-aws";
            try
            {
                Start(host.Server.State);
                var popups = RunToLobby(() =>
                {
                    if (TestHost.PopupShown && Shows(failed, TestHost.PopupText.Split(" / ")[1]))
                    {
                        Assert.Equal(-1, PlayerPrefs.GetInt("Atlas", -1));
                        StartupRoutes.FailingCdn = StartupRoutes.FailingCdn == "/cdn-aws" ? "/cdn" : null;
                    }
                }, 10);

                // Five popups in all, two of them download failures. There is a single ChangeCDN
                // event, with one failed and one successful result. The first download URL uses
                // /cdn-aws/ and the last uses /cdn/.
                Assert.Equal(5, popups.Count);
                Assert.Equal(2, popups.Count(x => Shows(failed, x.Split(" / ")[1])));
                Assert.Contains(logs, x => x.StartsWith("[Event] SelectCDN: AWS"));
                Assert.Single(logs, x => x.StartsWith("[Event] ChangeCDN"));
                Assert.Contains(logs, x => x.StartsWith("[Event] ChangedResultCDN: False"));
                Assert.Contains(logs, x => x.StartsWith("[Event] ChangedResultCDN: True / 1"));
                var urls = logs.Where(x => x.StartsWith("[AssetBundleDownloader] http")).ToList();
                Assert.Contains(host.Server.Url + "/cdn-aws/", urls.First());
                Assert.Contains(host.Server.Url + "/cdn/", urls.Last());
            }
            finally
            {
                // Both static routes are reset together, whatever the outcome.
                StartupRoutes.SlowCdn = StartupRoutes.FailingCdn = null;
            }
        }
    }
}
