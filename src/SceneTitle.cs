using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The title scene: runs the startup entries one after another, shows each entry's title and the
/// progress, and loads the lobby when the last entry is done.
/// </summary>
public class SceneTitle : MonoBehaviourInstance<SceneTitle>
{
    public Transform UIPanel;

    private UILabel titleLabel;
    private UILabel subLabel;
    private UIProgressBar progressBar;
    private GameInitializeHelper helper;
    private InitializeProgressUIDelegate progress;
    private List<GameInitializeEntryBase> entries;

    protected override void _Awake()
    {
        UIPanel = transform.Find("UIPanel");
        titleLabel = UIPanel.Find("Label_Title").GetComponent<UILabel>();
        subLabel = UIPanel.Find("Label_SubText").GetComponent<UILabel>();
        progressBar = UIPanel.Find("ProgressBar").GetComponent<UIProgressBar>();
        UIPanel.Find("Panel_AccessTerms").gameObject.SetActive(false);

        progress = new InitializeProgressUIDelegate(SetSubText, SetProgressBar);
    }

    private void Start()
    {
        InitApp();
    }

    /// <summary>
    /// Stops whatever the chain was doing: the earlier run's helper goes, with its coroutines and pending retries, so
    /// a request of that run can neither move nor restart its steps. Hides the terms panel and runs new entries from
    /// the first on a helper of their own.
    /// </summary>
    public void InitApp()
    {
        if (helper != null)
        {
            helper.gameObject.SetActive(false);
            Destroy(helper.gameObject);
        }
        helper = new GameObject("GameInitializeHelper").AddComponent<GameInitializeHelper>();
        helper.transform.SetParent(transform);
        UIPanel.Find("Panel_AccessTerms").gameObject.SetActive(false);
        entries = new List<GameInitializeEntryBase>()
        {
            new GameInitializeEntry_IntializePlugin(),
            new GameInitializeEntry_InitApp(),
            new GameInitializeEntry_Login(),
            new GameInitializeEntry_HackingDetection(),
            new GameInitializeEntry_LobbyApi(),
        };

        for (int i = 1; i < entries.Count; i++)
        {
            entries[i - 1].SetNext(entries[i]);
        }

        helper.Run(entries[0], progress, OnEntryStart, OnFinish);
    }

    private void OnEntryStart(GameInitializeEntryBase entry)
    {
        if (!string.IsNullOrEmpty(entry.title))
        {
            // Titles are made before the L10n table is merged; their key gives the merged text.
            titleLabel.text = LocalizationDB.Dynamic(entry.title);
            ArchLogger.Log("[SceneTitle] {0}", titleLabel.text);
        }
        SetSubText(string.Empty);
        SetProgressBar((float)entries.IndexOf(entry) / entries.Count);
    }

    private void OnFinish()
    {
        SetProgressBar(1f);
        GlobalData.LoadLobbyScene();
    }

    public void SetSubText(string text)
    {
        subLabel.text = text;
    }

    public void SetProgressBar(float value)
    {
        progressBar.value = value;
    }

    /// <summary>
    /// Rejoins the battle the server says is still running; without one the chain starts again.
    /// </summary>
    public void StartRunningGame()
    {
        StartCoroutine(RequestRunningGame());
    }

    /// <summary>
    /// Waits a frame: the entry whose request was answered with the resume sets up its retry after this is called, and
    /// that retry must stop with the chain.
    /// </summary>
    private IEnumerator RequestRunningGame()
    {
        yield return null;
        helper.StopAllCoroutines();

        RequestDelegate.request<MatchMakingApi.MatchMakingResult>(BattleApi.BattleRunning(), (err, res) =>
        {
            if (err != null || res.battleToken == null)
            {
                Singleton<EventLogger>.inst.LogBattleResume(false, err != null ? err.message : "token is null");
                InitApp();
                return;
            }

            var socket = Instantiate(Resources.Load("PoolPrefab/Ingame_Socket")) as GameObject;
            socket.name = "Ingame_Socket";
            socket.GetComponent<Ingame_Socket>().StartRejoinRoom(res.battleToken, true, true, res.isChatRestricted);
        });
    }
}
