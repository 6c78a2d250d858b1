/*
 * Finds the terms panel under the title scene. If the user has already agreed, loading starts at
 * once. Otherwise the step shows the panel and waits until both toggles are on, then records the
 * agreement. The requests run in order: ModifyAccessTerms, LoadPromotionInfo, LoadTaskList and
 * Done. On error each one shows a retry subtitle and calls itself again after one second, with no
 * limit. Results go into LobbyResult.
 */
using UnityEngine;
using BlackSurvival.Model;
using Valvador.Http;
using System.Collections.Generic;

public class GameInitializeEntry_LobbyApi : GameInitializeEntryBase
{
    GameObject accessTermsPanel;
    UIToggle toggleAccessTerm;
    UIToggle togglePrivacyPolicy;
    UILabel accessTermsDesc;
    UILabel accessTermsPrivacyPolicyDesc;

    public GameInitializeEntry_LobbyApi() : base()
    {
        this.title = LocalizationDB.Dynamic("게임 정보를 불러오고 있습니다.");
    }

    public override void Start()
    {
        accessTermsPanel = MonoBehaviourInstance<SceneTitle>.Instance.UIPanel.FindChild("Panel_AccessTerms").gameObject;
        toggleAccessTerm = accessTermsPanel.transform.FindChild("Toggle_AccessTerms").GetComponent<UIToggle>();
        togglePrivacyPolicy = accessTermsPanel.transform.FindChild("Toggle_AccessTerms_PrivacyPolicy").GetComponent<UIToggle>();
        accessTermsDesc = accessTermsPanel.transform.FindChild("Scroll_AccessTerms_Desc/Table_AccessTerms_Desc/Label_AccessTerms_Desc").GetComponent<UILabel>();
        accessTermsPrivacyPolicyDesc = accessTermsPanel.transform.FindChild("Scroll_AccessTerms_PrivacyPolicy_Desc/Table_AccessTerms_PrivacyPolicy_Desc/Label_AccessTerms_PrivacyPolicy_Desc").GetComponent<UILabel>();

        // EventDelegate.Set replaces any existing handlers, so calling Start again does not stack
        // OnToggle.
        EventDelegate.Set(toggleAccessTerm.onChange, new EventDelegate(OnToggle));
        EventDelegate.Set(togglePrivacyPolicy.onChange, new EventDelegate(OnToggle));

        // Users who have already agreed skip the panel, and their toggles never fire.
        if (LobbyResult.user.termsAgree == true)
        {
            LoadPromotionInfo();
        }
        else
        {
            GameObject accessTermsMain = accessTermsPanel.transform.FindChild("Bg_AccessTerms_Main").gameObject;
            accessTermsMain.GetComponent<UITexture>().mainTexture = SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadFrom<Texture2D>("BigSizeUi", "Lobby_BigPop");

            accessTermsDesc.text = LocalizationControl.GetTextData(eTextPath_01.Lobby_LUI, eTextPath_02.Setting_Info, "Terms_Desc");
            accessTermsPrivacyPolicyDesc.text = LocalizationControl.GetTextData(eTextPath_01.Lobby_LUI, eTextPath_02.Setting_Info, "Personal_Desc");

            accessTermsPanel.SetActive(true);
        }

    }

    /// <summary>
    /// Runs on every change of either toggle. Only when both are checked does the panel fade out
    /// and the agreement get sent.
    /// </summary>
    public void OnToggle()
    {
        if (toggleAccessTerm.value == true && togglePrivacyPolicy.value == true)
        {
            accessTermsPanel.GetComponent<FadeControl>().FadeOut();
            ModifyAccessTerms();
        }
    }

    void ModifyAccessTerms()
    {
        // Sends the user's stored settings back unchanged, apart from the literal true in the
        // fourth position.
        HttpRequest req = UserApi.modify(LobbyResult.user.userNum, LobbyResult.user.activeCharacterNum, LobbyResult.user.receivePushMsg, true, LobbyResult.user.bgm, LobbyResult.user.soundEffect, LobbyResult.user.lastword, LobbyResult.user.watchword, LobbyResult.user.appLanguageCode, LobbyResult.user.tutorialProgress);
        RequestDelegate.request<UserApi.ModifyResult>(req, (err, res) => {
            if (err != null)
            {
                progress.SetSubTitle(LocalizationDB.Dynamic("재시도중, 네트워크 연결을 확인해주세요."));
                DelayCall(ModifyAccessTerms);
            }
            else
            {
                // The server's user replaces the cached one before promotions are loaded.
                LobbyResult.SetUser(res.user);
                LoadPromotionInfo();
            }
        });
    }

    void LoadPromotionInfo()
    {
        HttpRequest req = NoticeApi.notice(NoticeType.PROMOTION, LocalizationDB.language);
        RequestDelegate.request<NoticeApi.NoticeResult>(req, (err, res) => {

            if (err != null)
            {
                progress.SetSubTitle(LocalizationDB.Dynamic("재시도중, 네트워크 연결을 확인해주세요."));
                DelayCall(LoadPromotionInfo);
            }
            else
            {
                // Rebuilt on each success, with the local promotion notice always first, followed
                // by the server's notices.
                LobbyResult.promotionNoticeList = new List<Notice>();

                LobbyResult.promotionNoticeList.Add(new Notice()
                {
                    type = NoticeType.NORMAL,
                    smallSizeImage = "Lobby_Promotion_Notice_Small.png",
                });

                LobbyResult.promotionNoticeList.AddRange(res.notices);

                // Ids are reassigned by position from 0. Example: two server notices give the
                // local entry 0 and the others 1 and 2.
                int idx = 0;
                foreach (var notice in LobbyResult.promotionNoticeList)
                {
                    notice.id = idx++;
                }

                LoadTaskList();
            }
        });
    }

    private void LoadTaskList()
    {
        var req = ScenarioApi.GetTaskList();
        RequestDelegate.request<ScenarioApi.TaskResult>(req, (err, res) =>
        {
            if (err != null)
            {
                progress.SetSubTitle(LocalizationDB.Dynamic("재시도중, 네트워크 연결을 확인해주세요."));
                DelayCall(LoadTaskList);
            }
            else
            {
                // The task list is stored before Done, so later steps can read it.
                LobbyResult.taskSummaries = res.tasks;
                Done();
            }
        });
    }
}
