/*
 * Wraps lobby HTTP calls so that each shows the loading indicator until its answer arrives. A
 * failure is logged, and only a success runs the caller's action. The setting setters resend all
 * of the user's settings with one value changed and store the returned user in LobbyResult. The
 * other helpers fill lobby panels or delete the selected mail.
 */
using System;
using UnityEngine;
using Valvador.Http;

/// <summary>
/// Lobby requests that belong to no single panel, and the loading indicator: while any request is
/// on its way the indicator is shown and IsRequestable() is false (one switch, not a count: the
/// push registration turns it on twice and off once).
/// </summary>
public class Lobby_Request_Manager : MonoBehaviourInstance<Lobby_Request_Manager>
{
    /// <summary>
    /// The mail the mailbox has selected; 0 when none.
    /// </summary>
    public long selectedMailNum;

    private GameObject objLoading;

    protected override void _Awake()
    {
        objLoading = transform.FindChild("Obj_Loading").gameObject;
        objLoading.SetActive(false);
    }

    public void LoadingOn()
    {
        objLoading.SetActive(true);
    }

    public void LoadingOff()
    {
        objLoading.SetActive(false);
    }

    public bool IsRequestable()
    {
        // Only warns; the caller decides whether to skip the request.
        if (objLoading.activeSelf)
            ArchLogger.Warning("[Lobby_Request_Manager.IsRequestable] a request is on its way");
        return !objLoading.activeSelf;
    }

    public void SetBGM(bool isOn, Action callback)
    {
        // Every user setting is resent. Only bgm takes the new value, and the rest are copied from
        // the current LobbyResult.user.
        Modify(isOn, LobbyResult.user.soundEffect, LobbyResult.user.appLanguageCode, callback);
    }

    public void SetFX(bool isOn, Action callback)
    {
        Modify(LobbyResult.user.bgm, isOn, LobbyResult.user.appLanguageCode, callback);
    }

    public void SetLanguae(string languageCode, Action callback)
    {
        Modify(LobbyResult.user.bgm, LobbyResult.user.soundEffect, languageCode, callback);
    }

    public void SetUserInit(Action callback)
    {
        Request<object>(HttpRequestFactory.Put(ApiConstants.Url("/users/{0}/init", LobbyResult.user.userNum)), res => callback());
    }

    public void GetScoreRecordAndShowPanel()
    {
        Request<ScoreRecordResult>(HttpRequestFactory.Get(ApiConstants.Url("/users/{0}/ranking", LobbyResult.user.userNum)), res =>
        {
            Lobby_Tab_Record_Score.Instance.ranking = res.ranking;
            Lobby_Tab_Record.Instance.Tab_Record_Type = Lobby_Tab_Record.PanelRecordTabType.SCORE;
        });
    }

    /// <summary>
    /// Refetches the practice tasks and shows the credits panel with how many are cleared.
    /// </summary>
    public void GetScenarioClearedTaskActAndShowPanel()
    {
        Request<ScenarioApi.TaskResult>(ScenarioApi.GetTaskList(), res =>
        {
            LobbyResult.taskSummaries = res.tasks;
            Transform credits = Lobby_Main.Instance.transform.FindChild("Panel_Credits");
            // Counts tasks marked cleared against all tasks returned, so 3 cleared out of 10 shows
            // as 3/10.
            credits.FindChild("Label_Cleared").GetComponent<UILabel>().text = LocalizationDB.StringFormat("클리어한 과제 {0}/{1}", res.tasks.FindAll(task => task.cleared).Count, res.tasks.Count);
            MonoBehaviourInstance<LayerControl>.Instance.ShowPanel(credits.gameObject);
        });
    }

    public void DeleteSelectedMail()
    {
        // Zero means no mail is selected, so nothing is sent.
        if (selectedMailNum == 0)
            return;
        // The selection goes back to 0 only when the delete succeeds.
        Request<object>(HttpRequestFactory.Open("DELETE", ApiConstants.Url("/mails/{0}", selectedMailNum), null), res => selectedMailNum = 0);
    }

    private void Modify(bool bgm, bool soundEffect, string languageCode, Action callback)
    {
        var user = LobbyResult.user;
        HttpRequest req = UserApi.modify(user.userNum, user.activeCharacterNum, user.receivePushMsg, user.termsAgree, bgm, soundEffect, user.lastword, user.watchword, languageCode, user.tutorialProgress);
        Request<UserApi.ModifyResult>(req, res =>
        {
            // The user returned by the server replaces the local one, so LobbyResult reflects what
            // the server stored.
            LobbyResult.SetUser(res.user);
            callback();
        });
    }

    public void Request<T>(HttpRequest req, Action<T> onSuccess) where T : class
    {
        LoadingOn();
        RequestDelegate.request<T>(req, (err, res) =>
        {
            // The indicator is turned off before the error check, so it goes off whether the
            // request fails or succeeds.
            LoadingOff();
            if (err != null)
            {
                ArchLogger.Error(err.message);
                // On failure the error is logged, and neither onSuccess nor the callbacks it would
                // call are run.
                return;
            }
            onSuccess(res);
        });
    }

    public class ScoreRecordResult
    {
        public Ranking ranking;
    }
}
