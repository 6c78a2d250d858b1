/*
 * Drives the game's request layer against two servers and checks what each path leads to. One is a
 * small local HTTP server, started once for the class, which answers with the status, body and
 * delay its query asks for and records the session and agent headers it got. The other is the game
 * server held by TestHost as host.Server. Each test opens a TestHost and moves to a scene with
 * InScene so a popup object exists. It then sends requests through Send or RequestDelegate and
 * pumps frames with TestHost.Run until the awaited state appears. Finally it checks results, popup
 * texts, the active scene, logs and the server's recorded state.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using Calronia;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Valvador.Http;
using HttpRequest = Valvador.Http.HttpRequest;
using Xunit;

public class ApiTests
{
    /// <summary>
    /// Message put in every envelope built by Env. Assertions look for it in exceptions and popup
    /// texts to show the server's own text is passed through.
    /// </summary>
    const string Msg = "server says";
    /// <summary>
    /// Set by the static initializer, so the server starts once, before any test of the class uses
    /// it, and stays up for the process. Holds the server's base address.
    /// </summary>
    static readonly string Mini = StartMini();
    /// <summary>
    /// Written by the server's handler on each request, before its delay, so they describe the last
    /// request that reached it.
    /// </summary>
    static string seenSession, seenAgent;

    // Answers ?b=<body> with status ?s after ?d ms, keeping the headers it got.
    static string StartMini()
    {
        var builder = WebApplication.CreateBuilder();
        builder.Logging.ClearProviders();
        // Port 0 lets the system pick a free port; the address read back after Start carries the
        // port actually bound.
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        var app = builder.Build();
        app.Run(async ctx =>
        {
            seenSession = ctx.Request.Headers["X-Bs-Session"];
            seenAgent = ctx.Request.Headers.UserAgent;
            // A missing d, s or b falls back to no delay, status 200 and an empty body.
            await Task.Delay(int.Parse((string)ctx.Request.Query["d"] ?? "0"));
            ctx.Response.StatusCode = int.Parse((string)ctx.Request.Query["s"] ?? "200");
            await ctx.Response.WriteAsync((string)ctx.Request.Query["b"] ?? "");
        });
        app.Start();
        return app.Urls.First();
    }

    /// <summary>
    /// Builds a GET whose query tells the server what to answer. For example, Reply("x", 404) asks
    /// for &lt;base&gt;/?s=404&amp;d=0&amp;b=x. The body is escaped so JSON envelopes survive the
    /// query string. root replaces the base address, and timeout is set on the request as given.
    /// </summary>
    static HttpRequest Reply(string body, int status = 200, int delay = 0, int timeout = 30000, string root = null)
    {
        var req = HttpRequestFactory.Get((root ?? Mini) + "/?s=" + status + "&d=" + delay + "&b=" + Uri.EscapeDataString(body));
        req.Timeout = timeout;
        return req;
    }

    /// <summary>
    /// Builds an error envelope. For example, Env(9068, ErrorAction.FORCEUPDATE) gives an object
    /// with cod 9068, msg "server says" and eac as the action's integer value.
    /// </summary>
    static string Env(int cod, ErrorAction eac)
    {
        return new JObject { ["cod"] = cod, ["msg"] = Msg, ["eac"] = (int)eac }.ToString();
    }

    /// <summary>
    /// Pumps host frames until MoveNext returns false for the request. It then hands the finished
    /// request to ApiRequestHandler.Process, which gives the typed result or null.
    /// </summary>
    static T Send<T>(HttpRequest req, Action onError = null) where T : class
    {
        TestHost.Run(() => !req.MoveNext());
        return ApiRequestHandler.Process<T>(req, onError);
    }

    static void InScene(string scene)
    {
        // The popup object is made after LoadScene, so a load that runs at once, removing root
        // scene objects, does not take the new popup with it.
        SceneManager.LoadScene(scene);
        new GameObject("PopUp").AddComponent<PopUpControl>();
    }

    static ConcurrentQueue<string> Logs()
    {
        // Collects only the text of each log message sent after this call, without its type or
        // stack.
        var logs = new ConcurrentQueue<string>();
        Application.logMessageReceived += (text, stack, type) => logs.Enqueue(text);
        return logs;
    }

    static void Boot(TestHost host)
    {
        // Clears the static initialised flag, which an earlier test may have left set, before
        // booting to the lobby.
        GameInitializeEntry_IntializePlugin.IsInitialized = false;
        host.BootToLobby();
    }

    static string Dyn(string key)
    {
        // Expected texts go through the localisation table, so assertions hold in whatever
        // language is set.
        return LocalizationDB.Dynamic(key);
    }

    static string Scene
    {
        get { return SceneManager.GetActiveScene().name; }
    }

    /// <summary>
    /// With an onError callback, a server error shows no popup. Process gives null, stores an
    /// ApiException with code, action and message in req.Tag, copies code and message into
    /// LobbyResult and calls the callback.
    /// </summary>
    [Fact]
    public void ProcessGivesTheResultOrKeepsTheServerError()
    {
        using (new TestHost())
        {
            InScene("Lobby");
            var req = Reply(Env(9068, ErrorAction.FORCEUPDATE));
            bool called = false;
            Assert.Null(Send<object>(req, () => called = true));
            var error = Assert.IsType<ApiException>(req.Tag);
            Assert.Equal((9068, ErrorAction.FORCEUPDATE, Msg), (error.Code, error.ErrorAction, error.Message));
            Assert.Equal((9068, Msg), (LobbyResult.resultCode, LobbyResult.serverErrorMsg));
            Assert.True(called);
            Assert.False(TestHost.PopupShown);
        }
    }

    /// <summary>
    /// The session header, holding shard, key and app version, reaches the game server. A request
    /// to the local server, addressed as localhost, gets the version-bearing user agent but no
    /// session header. After login the shard becomes 1 and the key becomes the one the server
    /// issued.
    /// </summary>
    [Fact]
    public void SessionHeaderGoesToTheApiHostOnlyAndLoginRekeysIt()
    {
        using (var host = new TestHost())
        {
            var state = host.Server.State;
            ApiRequestHandler.InitSessionHeader(3, "key");
            Send<object>(CharacterApi.characters());
            Assert.Equal((3, "key", Application.version), ((int)state.Session["shardNum"], (string)state.Session["sessionKey"], (string)state.Session["appVersion"]));
            Assert.EndsWith("/" + Application.version, state.UserAgent);

            Send<object>(Reply(Env(200, ErrorAction.NONE), root: Mini.Replace("127.0.0.1", "localhost")));
            Assert.Null(seenSession);
            Assert.EndsWith("/" + Application.version, seenAgent);

            Assert.NotNull(Send<UserApi.LoginResult>(UserApi.login("")));
            Send<object>(CharacterApi.characters());
            Assert.Equal((1, state.SessionKey), ((int)state.Session["shardNum"], (string)state.Session["sessionKey"]));
        }
    }

    /// <summary>
    /// Without a callback, Process runs the error's action. Each case sets the scene, sends an
    /// envelope, checks the popup text, taps the popup and then waits for the case's outcome.
    /// </summary>
    [Fact]
    public void ServerErrorsWithoutCallbackRunTheirErrorAction()
    {
        using (new TestHost())
        {
            var logs = Logs();
            Lobby_Request_Manager mail = null;
            // Most cases end at the Title scene, so they share this check.
            Func<bool> toTitle = () => Scene == "Title";
            // Code 9068 with no action sends Ingame to the title but leaves Lobby in place. The
            // LOGIN and FORCEUPDATE actions decide the outcome over the code. FORCEUPDATE ends by
            // opening a link and APACHE_ERROR by quitting, both seen only in the log.
            var cases = new (string scene, int cod, ErrorAction eac, string text, Func<bool> after)[]
            {
                ("Ingame", 9068, ErrorAction.NONE, Msg, toTitle),
                ("Lobby", (int)ErrorType.BATTLE_WAITING, ErrorAction.NONE, Msg, toTitle),
                ("Lobby", (int)ErrorType.APACHE_ERROR, ErrorAction.NONE, Msg, () => logs.Contains("Application.Quit")),
                ("Lobby", (int)ErrorType.NO_ATTACHMENT_EXISTS, ErrorAction.NONE, Msg, () => mail.selectedMailNum == 0),
                ("Lobby", (int)ErrorType.UNKNOWN_ERROR, ErrorAction.NONE, Msg, toTitle),
                ("Lobby", 9068, ErrorAction.NONE, Msg, () => Scene == "Lobby"),
                ("Lobby", (int)ErrorType.SESSION_EXPIRED, ErrorAction.LOGIN, Dyn("서버와 세션이 만료"), toTitle),
                ("Lobby", 9068, ErrorAction.LOGIN, Dyn("로그인 실패"), toTitle),
                ("Lobby", 9068, ErrorAction.FORCEUPDATE, Msg, () => logs.Any(l => l.StartsWith("Application.OpenURL"))),
                ("Lobby", 9068, ErrorAction.BATTLE_RESUME, Msg, toTitle),
            };
            foreach (var c in cases)
            {
                InScene(c.scene);
                // Made anew in each case with mail number 7, so the NO_ATTACHMENT_EXISTS case can
                // show its reset to 0.
                mail = new GameObject("Lobby_Request_Manager").AddComponent<Lobby_Request_Manager>();
                mail.selectedMailNum = 7;
                Assert.Null(Send<object>(Reply(Env(c.cod, c.eac))));
                Assert.Contains(c.text, TestHost.PopupText);
                TestHost.TapPopup();
                TestHost.Run(c.after, 5f);
            }
        }
    }

    /// <summary>
    /// Each transport failure shows one popup and, after a tap, ends on Title. Redirect, not-found
    /// and refused connections show the status followed by OnUnhandledException. A 500 and a
    /// time-out show localised texts. A 200 whose body is not JSON shows the [404] form.
    /// </summary>
    [Fact]
    public void TransportFailuresShowTheirPopupAndLeadToTheTitle()
    {
        using (new TestHost())
        {
            // The delayed case makes the server wait 3000 ms while the request's timeout is 300,
            // so it times out. Port 1 on the loopback address refuses the connection, which shows
            // as status 0.
            var cases = new (HttpRequest req, string title)[]
            {
                (Reply("", 302), "302 : OnUnhandledException"),
                (Reply("", 404), "404 : OnUnhandledException"),
                (Reply("", 500), Dyn("서버 에러")),
                (Reply("", 200, 3000, 300), Dyn("요청 시간 초과")),
                (HttpRequestFactory.Get("http://127.0.0.1:1/"), "0 : OnUnhandledException"),
                (Reply("{not json"), "[404]OnUnhandledException"),
            };
            foreach (var c in cases)
            {
                InScene("Lobby");
                Assert.Null(Send<object>(c.req));
                // Only the title before " / " is checked; the rest of the popup text is not
                // asserted.
                Assert.StartsWith(c.title + " / ", TestHost.PopupText);
                TestHost.TapPopup();
                Assert.Equal("Title", Scene);
            }
        }
    }

    /// <summary>
    /// OnServerError returns whether it handled the pair. With no action, every ErrorType shows a
    /// popup except BATTLE_WAITING, NO_ATTACHMENT_EXISTS and UNKNOWN_ERROR, which return false and
    /// show none.
    /// </summary>
    [Fact]
    public void OnServerErrorShowsThePopupOfEachListedTypeAndAction()
    {
        using (new TestHost())
        {
            foreach (ErrorType type in Enum.GetValues(typeof(ErrorType)))
            {
                InScene("Lobby");
                bool listed = type != ErrorType.BATTLE_WAITING && type != ErrorType.NO_ATTACHMENT_EXISTS && type != ErrorType.UNKNOWN_ERROR;
                Assert.True(ApiErrorHandler.OnServerError(type, ErrorAction.NONE, Msg) == listed, type.ToString());
                Assert.True(TestHost.PopupShown == listed, type.ToString());
            }
            // With an action, even UNKNOWN_ERROR is handled. The popup can appear some frames
            // later, so the loop waits for it. CHECK and UPDATE_REQUIRED show the server's
            // message; the other actions show localised text.
            var actions = new (ErrorAction action, string text)[]
            {
                (ErrorAction.LOGIN, Dyn("서버와 세션이 만료")),
                (ErrorAction.FORCEUPDATE, Dyn("새로운 버전으로 업데이트가 필요합니다.")),
                (ErrorAction.CHECK, Msg),
                (ErrorAction.UPDATE_REQUIRED, Msg),
                (ErrorAction.BATTLE_RESUME, Dyn("게임이 이미 종료되었습니다.")),
            };
            foreach (var a in actions)
            {
                InScene("Lobby");
                Assert.True(ApiErrorHandler.OnServerError(ErrorType.UNKNOWN_ERROR, a.action, Msg));
                TestHost.Run(() => TestHost.PopupShown, 10f);
                Assert.Contains(a.text, TestHost.PopupText);
            }
        }
    }

    /// <summary>
    /// From another scene, GoToTitle loads Title. Inside a live title scene, both
    /// GlobalData.LoadTitleScene and GoToTitle restart loading in place. This shows as the progress
    /// bar dropping back under 0.4 after it had reached it.
    /// </summary>
    [Fact]
    public void TitleIsReinitialisedInPlaceOrLoaded()
    {
        using (new TestHost())
        {
            InScene("Lobby");
            ApiErrorHandler.GoToTitle();
            Assert.Equal("Title", Scene);

            GameInitializeEntry_IntializePlugin.IsInitialized = false;
            var title = TestHost.CreateTitleScene();
            var bar = title.UIPanel.Find("ProgressBar").GetComponent<UIProgressBar>();
            foreach (Action reinit in new Action[] { GlobalData.LoadTitleScene, ApiErrorHandler.GoToTitle })
            {
                // Frames run until the bar reaches 0.4, tapping away any popup shown on the way.
                TestHost.Run(() =>
                {
                    if (TestHost.PopupShown)
                    {
                        TestHost.TapPopup();
                    }
                    return bar.value >= 0.4f;
                });
                reinit();
                Assert.True(bar.value < 0.4f);
            }
            // Unity-style bool conversion: the title object was not destroyed by either restart.
            Assert.True(title);
        }
    }

    /// <summary>
    /// With no running battle, RejoinBattle shows the localised game-over notice. With one, the
    /// Battle call's answer shows the rejoin notice. Tapping it starts the fade and loads Ingame,
    /// leaving the texture nearly opaque and a socket object named Ingame_Socket.
    /// </summary>
    [Fact]
    public void LobbyResumeAnswerRejoinsTheRunningMatch()
    {
        using (var host = new TestHost())
        {
            Boot(host);
            InScene("Lobby");
            // The fade needs an object and a texture to animate, so both are made here by hand.
            var fade = new GameObject("Lobby_Fade").AddComponent<Lobby_Fade>();
            fade.fadeObject = new GameObject("Fade");
            fade.texture = fade.fadeObject.AddComponent<UITexture>();

            host.Server.State.RunningBattle = null;
            ApiErrorHandler.RejoinBattle();
            TestHost.Run(() => TestHost.PopupShown);
            Assert.Contains(Dyn("게임이 이미 종료되었습니다."), TestHost.PopupText);
            TestHost.TapPopup();

            TestHost.Battle();
            RequestDelegate.request<object>(BattleApi.Battle(), null);
            TestHost.Run(() => TestHost.PopupShown);
            Assert.Contains(Dyn("진행중인 게임으로 재접속합니다."), TestHost.PopupText);
            TestHost.TapPopup();
            Assert.True(fade.IsFading);
            TestHost.Run(() => GlobalData.IsLoadedScene(SceneName.Ingame));
            Assert.True(fade.texture.alpha > 0.9f);
            Assert.Equal("Ingame_Socket", Ingame_Socket.Instance.name);
        }
    }

    /// <summary>
    /// Callbacks run on the test's own thread during TestHost.Run frames and not before, so ok is
    /// still null right after the call.
    /// </summary>
    [Fact]
    public void RequestDelegateCallsBackOnTheFrameLoop()
    {
        using (new TestHost())
        {
            InScene("Lobby");
            int thread = -1;
            RequestDelegateError okError = null, error = null;
            CharacterApi.CharactersResult ok = null;
            // Starts as a non-null marker, so null at the end shows the error callback passed null
            // as its result rather than not running.
            object failed = "unset";
            RequestDelegate.request<CharacterApi.CharactersResult>(CharacterApi.characters(), (e, r) =>
            {
                okError = e;
                ok = r;
                thread = Environment.CurrentManagedThreadId;
            });
            RequestDelegate.request<object>(UserApi.checkExistNickName("Admin"), (e, r) =>
            {
                error = e;
                failed = r;
            });
            Assert.Null(ok);
            TestHost.Run(() => ok != null && error != null);
            Assert.Equal(Environment.CurrentManagedThreadId, thread);
            Assert.Null(okError);
            Assert.Single(ok.characters);
            // The error callback gets the server's message and its code cast to ErrorType.
            Assert.Equal(("nickname exists", (ErrorType)9068), (error.message, error.errorType));
            Assert.Null(failed);
        }
    }

    /// <summary>
    /// Each entry sends one call and checks a field of the typed result. For calls that change
    /// things, it also checks the server's recorded state. The index in the failure message names
    /// the entry that failed.
    /// </summary>
    [Fact]
    public void BattleAndCharacterCallsReachTheirRoutes()
    {
        using (var host = new TestHost())
        {
            var state = host.Server.State;
            LobbyResult.selectedChar = new BlackSurvival.Model.Character { characterClass = 1 };
            var calls = new Func<bool>[]
            {
                () => Send<BattleApi.BattleRewardResult>(BattleApi.BattleReward()).battleResult != null,
                () => Send<object>(BattleApi.DoubtHacking(true, 7)) != null && state.HackReports.Contains("rooted=True maxAbuseTick=7"),
                () => Send<BattleApi.BattleEnterableResult>(BattleApi.IsEnterableBetaMode()).timeRange != null,
                () => Send<CharacterApi.OwnCharactersAndSkinsResult>(CharacterApi.ownCharactersAndSkins()) is var r && r.onwCharacters.Count == 1 && r.ownSkins.Count == 1,
                () => Send<object>(CharacterApi.CharacterRecords()) != null,
                () => Send<object>(CharacterApi.SelectCharacterRecord(2)) != null && state.DairyCharacter == 2,
                () => Send<CharacterApi.ProductsResult>(CharacterApi.products(1)).products.Single().productId == "CHGM001",
                () => Send<CharacterApi.SkinsResult>(CharacterApi.skins(1)).skins.Count == 2,
                () => Send<CharacterApi.SkinsResult>(CharacterApi.skins()).skins.Count == 2,
                () => Send<CharacterApi.FreeUpgradeResult>(CharacterApi.freeUpgrade(1)).character.characterClass == 1,
                () => Send<object>(CharacterApi.deadCharacter(1)) != null,
                () => Send<CharacterApi.SkinResult>(CharacterApi.skinProduct("SKGM001")).skin != null && state.OwnSkins.Count == 2,
                () => Send<CharacterApi.ActivateResult>(CharacterApi.activate(1, 1)) != null && (int)state.Characters[0]["activeCharacterSkinType"] == 1,
                () => Send<CharacterApi.CharacterEditResult>(CharacterApi.CharacterEdit(3)) != null,
            };
            for (int i = 0; i < calls.Length; i++)
            {
                Assert.True(calls[i](), "call " + i);
            }
        }
    }

    /// <summary>
    /// Scene loads swap texture atlases. Ingame and Story fill AttackEffect and empty LobbyUI_1st,
    /// Lobby does the reverse, and Title empties both. Entering Ingame also changes the particle
    /// material's shader, and leaving it destroys the socket over later frames.
    /// </summary>
    [Fact]
    public void GlobalDataSwapsScenesAtlasesAndSocket()
    {
        using (var host = new TestHost())
        {
            Boot(host);
            var socket = new GameObject("Ingame_Socket").AddComponent<Ingame_Socket>();
            var particle = ModelEncoder.LoadAllAssetBundleParticleMaterial()[0];
            var shader = particle.shader;
            GlobalData.initShader = false;

            GlobalData.LoadScene(SceneName.Ingame);
            Assert.True(GlobalData.IsLoadedScene("Ingame"));
            Assert.Null(GlobalData.LobbyUI_1st.mainTexture);
            Assert.NotNull(GlobalData.AttackEffect.mainTexture);
            // Reassigns shader while comparing, so the next check shows that BindParticleShader
            // keeps the shader Ingame set.
            Assert.NotSame(shader, shader = particle.shader);
            GlobalData.BindParticleShader();
            Assert.Same(shader, particle.shader);

            GlobalData.LoadScene(SceneName.Lobby);
            Assert.True(GlobalData.IsLoadedScene(SceneName.Lobby));
            Assert.Null(GlobalData.AttackEffect.mainTexture);
            Assert.NotNull(GlobalData.LobbyUI_1st.mainTexture);
            TestHost.Run(() => !socket);
            // Asking for the scene that is already loaded gives null instead of an operation.
            Assert.Null(GlobalData.LoadSceneAsync(SceneName.Lobby));

            var op = GlobalData.LoadSceneAsync(SceneName.Story);
            TestHost.Run(() => op.isDone);
            Assert.Equal(("Story", true), (Scene, GlobalData.LobbyUI_1st.mainTexture == null && GlobalData.AttackEffect.mainTexture != null));
            GlobalData.LoadSceneAsync("Lobby");
            TestHost.Run(() => Scene == "Lobby");
            Assert.NotNull(GlobalData.LobbyUI_1st.mainTexture);
            GlobalData.LoadScene("Ingame");
            Assert.Equal("Ingame", Scene);

            GlobalData.LoadLobbyScene();
            Assert.Equal(("Lobby", true), (Scene, GlobalData.AttackEffect.mainTexture == null && GlobalData.LobbyUI_1st.mainTexture != null));
            GlobalData.LoadTitleScene();
            Assert.Equal(("Title", true), (Scene, GlobalData.AttackEffect.mainTexture == null && GlobalData.LobbyUI_1st.mainTexture == null));

            // SetTexture puts the new texture on the widget and unloads the old one. Loading Old
            // again therefore builds a new object instead of returning the cached one.
            var widget = new GameObject("Texture").AddComponent<UITexture>();
            var old = Resources.Load<Texture2D>("Old");
            widget.mainTexture = old;
            var fresh = Resources.Load<Texture2D>("Fresh");
            GlobalData.SetTexture(widget, fresh);
            Assert.Same(fresh, widget.mainTexture);
            Assert.NotSame(old, Resources.Load<Texture2D>("Old"));
        }
    }

    /// <summary>
    /// Notices form a queue: DelNotiMessage removes the oldest entry and does nothing on an empty
    /// list. Links and quits are checked through the log lines they produce, with everything up to
    /// "//" cut off. Expected order is the cafe link for each language, then help, then two quits.
    /// </summary>
    [Fact]
    public void GlobalDataKeepsNoticesAndOpensLinks()
    {
        using (new TestHost())
        {
            var logs = Logs();
            var first = new WebSocketMessage();
            var second = new WebSocketMessage();
            GlobalData.NotiMessage.Clear();
            GlobalData.AddNotiMessage(first);
            GlobalData.AddNotiMessage(second);
            GlobalData.DelNotiMessage();
            Assert.Same(second, Assert.Single(GlobalData.NotiMessage));
            GlobalData.DelNotiMessage();
            GlobalData.DelNotiMessage();
            Assert.Empty(GlobalData.NotiMessage);

            var language = LocalizationDB.language;
            foreach (var lang in new[] { SupportLanguage.Korean, SupportLanguage.English, SupportLanguage.Japanese })
            {
                LocalizationDB.language = lang;
                GlobalData.GoToCafe();
            }
            // Language is restored so later tests keep the earlier setting.
            LocalizationDB.language = language;
            GlobalData.GoToWebHelpShift();
            GlobalData.Quit();
            GlobalData.QuitApplication();
            Assert.Equal(new[] { "cafe.example/community", "community.example", "social.example/community_jp", "support.example" },
                logs.Where(l => l.StartsWith("Application.OpenURL: ")).Select(l => l.Substring(l.IndexOf("//") + 2)));
            Assert.Equal(2, logs.Count(l => l == "Application.Quit"));
        }
    }
}
