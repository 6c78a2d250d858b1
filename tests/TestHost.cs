using System;
using System.IO;
using BlackSurvival.Model;
using GameServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The engine host's part for one test: a fresh engine world, data folder and stand-in server, the settings
/// pointing the game at it, and the title scene's root objects as the example creates them.
/// </summary>
public sealed class TestHost : IDisposable
{
    public readonly ServerHost Server;
    public readonly string DataPath;

    public TestHost()
    {
        EngineHost.Reset();
        GameInitializeEntry_IntializePlugin.IsInitialized = false;
        DataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", DataPath);
        Server = ServerHost.Start();
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", Server.Url);
        ApiConstants.SetServerUrl(null);
    }

    public static void Run(Func<bool> done, float realSeconds = 30f)
    {
        Assert.True(EngineHost.RunUntil(done, realSeconds), "timed out");
    }

    public static void RunFrames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            EngineHost.RunFrame();
        }
    }

    public static Transform Popup
    {
        get { return PopUpControl.inst.transform.Find("Obj_PopUp"); }
    }

    public static bool PopupShown
    {
        get { return PopUpControl.inst != null && Popup.gameObject.activeSelf; }
    }

    public static string PopupText
    {
        get { return Popup.Find("Label_Title").GetComponent<UILabel>().text + " / " + Popup.Find("Label_Message").GetComponent<UILabel>().text; }
    }

    /// <summary>
    /// Taps the open popup's OK (or Cancel) button, as the player would.
    /// </summary>
    public static void TapPopup(bool ok = true)
    {
        Popup.Find(ok ? "Btn_PopUp_OK" : "Btn_PopUp_Cancel").gameObject.SendMessage("OnClick");
    }

    /// <summary>
    /// The title scene's root objects; the chain starts on the next frames.
    /// </summary>
    public static SceneTitle CreateTitleScene()
    {
        SceneManager.LoadScene(SceneName.Title.ToString());
        new GameObject("ApiRequestHandler").AddComponent<ApiRequestHandler>();
        new GameObject("PopUp").AddComponent<PopUpControl>();
        return new GameObject("SceneTitle").AddComponent<SceneTitle>();
    }

    /// <summary>
    /// Runs the title scene until the lobby is loaded, agreeing to the terms and tapping OK on each popup.
    /// </summary>
    public SceneTitle BootToLobby()
    {
        var title = CreateTitleScene();
        Run(() =>
        {
            if (PopupShown)
            {
                TapPopup();
            }
            var terms = title.UIPanel.Find("Panel_AccessTerms");
            if (terms.gameObject.activeSelf)
            {
                foreach (var name in new[] { "Toggle_AccessTerms", "Toggle_AccessTerms_PrivacyPolicy" })
                {
                    var toggle = terms.Find(name).GetComponent<UIToggle>();
                    if (!toggle.value)
                    {
                        toggle.gameObject.SendMessage("OnClick");
                    }
                }
            }
            return SceneManager.GetActiveScene().name == SceneName.Lobby.ToString();
        }, 60f);
        return title;
    }

    /// <summary>
    /// Starts a match as the lobby does; the server's token for the join.
    /// </summary>
    public static BattleToken Battle()
    {
        MatchMakingApi.MatchMakingResult match = null;
        RequestDelegate.request<MatchMakingApi.MatchMakingResult>(BattleApi.Battle(), (err, res) => match = res);
        Run(() => match != null);
        return match.battleToken;
    }

    public void Dispose()
    {
        EngineHost.Reset();
        Server.Dispose();
        try
        {
            Directory.Delete(DataPath, true);
        }
        catch (IOException)
        {
        }
    }
}
