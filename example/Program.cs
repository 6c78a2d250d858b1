using System;
using System.IO;
using System.Threading;
using GameServer;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The engine host's part of the game's start: the stand-in server, the settings pointing the game
/// at it, the title scene's root objects, the frames, and the player's taps read from standard input.
/// What the game logs goes to the console; what it shows and waits on is printed here.
/// </summary>
public static class Program
{
    private static bool quit;

    public static int Main()
    {
        using (var server = ServerHost.Start())
        {
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_DATA_PATH")))
            {
                Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-data"));
            }
            Console.WriteLine("Server: " + server.Url + ", data: " + Environment.GetEnvironmentVariable("GAME_DATA_PATH"));
            Application.logMessageReceived += (condition, stackTrace, type) => quit |= condition == "Application.Quit";

            // The title scene and its root objects, as the scene file would hold them.
            SceneManager.LoadScene(SceneName.Title.ToString());
            new GameObject("ApiRequestHandler").AddComponent<ApiRequestHandler>();
            var popup = new GameObject("PopUp").AddComponent<PopUpControl>().transform.Find("Obj_PopUp");
            var panel = new GameObject("SceneTitle").AddComponent<SceneTitle>().UIPanel;

            string shownTitle = null;
            string shownSub = null;
            while (true)
            {
                EngineHost.RunFrame();
                if (quit || SceneManager.GetActiveScene().name == SceneName.Lobby.ToString())
                {
                    break;
                }
                Thread.Sleep((int)(EngineHost.FrameTime * 1000));

                shownTitle = Show("==", panel.Find("Label_Title").GetComponent<UILabel>().text, shownTitle);
                shownSub = Show("  ", panel.Find("Label_SubText").GetComponent<UILabel>().text, shownSub);
                if (popup.gameObject.activeSelf)
                {
                    AnswerPopup(popup);
                }
                var terms = panel.Find("Panel_AccessTerms");
                if (terms.gameObject.activeSelf)
                {
                    AnswerTerms(terms);
                }
            }

            Console.WriteLine(quit ? "The game quit." : "Lobby scene loaded: user " + LobbyResult.user.userNum);
            return quit ? 1 : 0;
        }
    }

    private static string Show(string prefix, string text, string shown)
    {
        if (!string.IsNullOrEmpty(text) && text != shown)
        {
            Console.WriteLine(prefix + " " + text);
        }
        return text;
    }

    /// <summary>
    /// Prints the open popup and taps the button the player picks (Enter: the first).
    /// </summary>
    private static void AnswerPopup(Transform popup)
    {
        var cancel = popup.Find("Btn_PopUp_Cancel");
        Console.WriteLine("[Popup] " + popup.Find("Label_Title").GetComponent<UILabel>().text);
        Console.WriteLine("        " + popup.Find("Label_Message").GetComponent<UILabel>().text.Replace("\\n", "\n        "));
        Console.Write("        1) " + popup.Find("Btn_PopUp_OK/Label").GetComponent<UILabel>().text);
        Console.Write(cancel.gameObject.activeSelf ? "  2) " + cancel.Find("Label").GetComponent<UILabel>().text : string.Empty);
        Console.Write(" > ");
        bool second = Ask() == "2" && cancel.gameObject.activeSelf;
        (second ? cancel : popup.Find("Btn_PopUp_OK")).gameObject.SendMessage("OnClick");
    }

    /// <summary>
    /// Prints both texts and taps each consent toggle the player agrees to (Enter: agree).
    /// </summary>
    private static void AnswerTerms(Transform terms)
    {
        string[,] parts =
        {
            { "Toggle_AccessTerms", "Scroll_AccessTerms_Desc/Table_AccessTerms_Desc/Label_AccessTerms_Desc" },
            { "Toggle_AccessTerms_PrivacyPolicy", "Scroll_AccessTerms_PrivacyPolicy_Desc/Table_AccessTerms_PrivacyPolicy_Desc/Label_AccessTerms_PrivacyPolicy_Desc" },
        };
        for (int i = 0; i < parts.GetLength(0) && terms.gameObject.activeSelf; i++)
        {
            var toggle = terms.Find(parts[i, 0]).GetComponent<UIToggle>();
            if (!toggle.value)
            {
                Console.WriteLine("[Terms] " + terms.Find(parts[i, 1]).GetComponent<UILabel>().text.Replace("\\n", "\n        "));
                Console.Write("        Agree? (y/n) > ");
                if (Ask() != "n")
                {
                    toggle.gameObject.SendMessage("OnClick");
                }
            }
        }
    }

    private static string Ask()
    {
        string answer = Console.ReadLine();
        if (answer == null)
        {
            Console.WriteLine();
        }
        return (answer ?? string.Empty).Trim().ToLowerInvariant();
    }
}
