/*
 * Runs the lobby settings panel: InitConnectObject must run first to find each child widget by
 * hierarchy path, and every enable then redraws the toggle pairs from LobbyResult.user, GlobalData
 * and LocalizationDB. Clicks reach OnClickSettingMain, which dispatches on the last part of the
 * clicked object's name. BGM, sound effects, language and account reset go through
 * Lobby_Request_Manager and update the UI in its callbacks, while the search effect is saved
 * locally and push registration is awaited in a coroutine. Detail subpanels opened here set the
 * back key status to NONE and are closed through the back collider, which fades them out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;
using BlackSurvival.Model;

public class Lobby_Setting_Main : Lobby_Panel_Parent
{
	/// <summary>
	/// Backing field for the static Instance property; this class itself never assigns it.
	/// </summary>
	private static Lobby_Setting_Main instance;

	//Left
	private Transform transSettingOptionLeft;
	//Right
	private Transform transSettingOptionRight;
	//Bottom
	private Transform transSettingOptionBottom;
	/// <summary>
	/// Each setting has an On and an Off object, and the refresh methods activate exactly one of
	/// each pair to show the current state.
	/// </summary>
	private GameObject objBgmBtnOn;
	private GameObject objBgmBtnOff;
	private GameObject objFxBtnOn;
	private GameObject objFxBtnOff;
	private GameObject objSearchBtnOn;
	private GameObject objSearchBtnOff;
	private GameObject objPushOn;
	private GameObject objPushOff;
	private UILabel lbLanguageBtn;
	private GameObject objDetailOptionLanguage;
	private GameObject objDetailOptionDevice;
	private UILabel japaneseLabel;
	private GameObject objDetailOptionGameInfo;
	private GameObject objDetailOptionForum;
	private GameObject objDetailOptionProblem;
	private GameObject objNewIconFAQ;
	/// <summary>
	/// When set, active and blocking events, BackCollider clicks are ignored so an account link in
	/// progress cannot be dismissed.
	/// </summary>
	public Lobby_Setting_Device_Social social;
	/// <summary>
	/// Account reset button, shown only in debug builds by InitConnectObject.
	/// </summary>
	public GameObject userInit; 

	public GameObject btnInven;
	public UILabel lbInven;
	public UILabel lbForum;
	public GameObject btnForum;
	public ButtonProperty btnPropertyFAQ;

	/// <summary>
	/// Taken from the Android push component on this object in OnClickPushOn; WaitRegisterPush
	/// calls RegisterForPush on this field, not on its parameter.
	/// </summary>
	private IPushHandler pushHandler;

	public static Lobby_Setting_Main Instance
	{
		get{return instance;}
		set{instance = value;}
	}

	/// <summary>
	/// Must run before the panel is enabled, because every refresh method dereferences the fields
	/// found here; if a path no longer matches the prefab, FindChild returns null and the following
	/// .gameObject or GetComponent throws. btnPropertyFAQ and userInit must be assigned in the
	/// inspector.
	/// </summary>
	public void InitConnectObject()
	{
		// Tags the FAQ button so OnClickDetailOptionBackCollider can recognise it by this
		// property.
		btnPropertyFAQ.property		= "FAQ";
		this.transSettingOptionLeft = this.gameObject.transform.FindChild("Obj_Setting_Main_Options_Left");
		this.transSettingOptionRight = this.gameObject.transform.FindChild("Obj_Setting_Main_Options_Right");
		this.transSettingOptionBottom = this.gameObject.transform.FindChild("Obj_Setting_Main_Options_Bottom");
		this.objBgmBtnOn = transSettingOptionLeft.FindChild("Obj_Setting_BGM/Btn_YN_Setting_Status_BgmOn").gameObject;
		this.objBgmBtnOff = transSettingOptionLeft.FindChild("Obj_Setting_BGM/Btn_YN_Setting_Status_BgmOff").gameObject;
		this.objFxBtnOn = transSettingOptionLeft.FindChild("Obj_Setting_FX/Btn_YN_Setting_Status_FXOn").gameObject;
		this.objFxBtnOff = transSettingOptionLeft.FindChild("Obj_Setting_FX/Btn_YN_Setting_Status_FXOff").gameObject;
		this.objSearchBtnOn = transSettingOptionLeft.FindChild("Obj_Setting_Search/Btn_YN_Setting_Status_SearchOn").gameObject;
		this.objSearchBtnOff = transSettingOptionLeft.FindChild("Obj_Setting_Search/Btn_YN_Setting_Status_SearchOff").gameObject;

		this.lbLanguageBtn = transSettingOptionRight.FindChild("Obj_Setting_Language/Btn_YN_Language/Label_Language").GetComponent<UILabel>();
		this.objDetailOptionLanguage = transSettingOptionRight.FindChild("Obj_Setting_Language/Obj_YN_Detail_Language").gameObject;
		this.objDetailOptionDevice = transSettingOptionRight.FindChild("Obj_Setting_Device/Obj_YN_Detail_Device").gameObject;

		this.objDetailOptionGameInfo = transSettingOptionBottom.FindChild("Obj_Setting_Info_GameInfo/Obj_YN_Detail_GameInfo").gameObject;
		this.objDetailOptionForum = transSettingOptionBottom.FindChild("Obj_Setting_Info_Forum/Obj_YN_Detail_Forum").gameObject;
		this.objDetailOptionProblem = transSettingOptionBottom.FindChild("Obj_Setting_Info_Problem/Obj_YN_Detail_Problem").gameObject;
		this.objNewIconFAQ 			= transSettingOptionBottom.FindChild("Obj_Setting_Info_Problem/Icon_New").gameObject;
		this.btnForum               = objDetailOptionForum.transform.FindChild("Btn_Detail_NaverCafe").gameObject;
		this.btnInven               = objDetailOptionForum.transform.FindChild("Btn_Detail_Inven").gameObject; 
		// The inner label is taken as the first child here, while the forum label is found by
		// name.
		this.lbInven                = btnInven.transform.GetChild(0).GetComponent<UILabel>();
		this.lbForum                = btnForum.transform.FindChild("Label_Detail_NaverCafe").GetComponent<UILabel>();
		this.objPushOn				= transSettingOptionRight.FindChild("Obj_Setting_Push/Btn_YN_PushOn").gameObject;
		this.objPushOff				= transSettingOptionRight.FindChild("Obj_Setting_Push/Btn_YN_PushOff").gameObject;
		// Debug builds show the account reset button; release builds hide it.
		if (UnityEngine.Debug.isDebugBuild == true)
		{
			ArchLogger.Debug("[게임초기화] 버튼 활성화");
			this.userInit.gameObject.SetActive (true);
		}
		else
		{
			ArchLogger.Debug("[게임초기화] 버튼 비활성화");
			this.userInit.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Redraws everything each time the panel is shown, so changes made elsewhere are reflected.
	/// </summary>
	void OnEnable() {
		this.RefeshTotalUIDataInThisPanel();
	}

	/// <summary>
	/// Refreshes the social panel so it picks up changes made here; skipped when that panel is
	/// null.
	/// </summary>
	void OnDisable() {
		if (Lobby_Main.Instance.socialMain != null) {
			Lobby_Main.Instance.socialMain.RefeshTotalUIDataInThisPanel();
		}
	}
		
	//모든 UI 갱신
	public void RefeshTotalUIDataInThisPanel()
	{
		this.RefeshUI_LocalizeLayout();
		this.RefeshUI_NewIcon_Helpshift();
		this.RefeshUI_BGM();
		this.RefeshUI_FX();
		this.RefreshUI_Language();
		this.RefreshUI_Vibrate();
		this.RefreshUI_Push();
	}

	private void RefeshUI_LocalizeLayout ()
	{
		this.lbForum.text = LocalizationDB.Dynamic("네이버카페");
		this.lbInven.text = LocalizationDB.Dynamic("그외");
	}

	/// <summary>
	/// Refeshs the ui new icon helpshift.
	/// </summary>
	private void RefeshUI_NewIcon_Helpshift()
	{
		// A count of one or more shows the new icon; zero or less hides it.
		if (LobbyResult.helpshiftNotiCount >= 1)
		{
			objNewIconFAQ.SetActive (true);

		}
		else
		{
			objNewIconFAQ.SetActive (false);
		}
	}
	//BGM 상태를 갱신
	public void RefeshUI_BGM()
	{
		if(LobbyResult.user.bgm == true)
		{
			this.objBgmBtnOn.SetActive(true);
			this.objBgmBtnOff.SetActive(false);
		}
		else
		{
			this.objBgmBtnOn.SetActive(false);
			this.objBgmBtnOff.SetActive(true);
		}
	}

	//FX 상태를 갱신
	public void RefeshUI_FX()
	{
		if(LobbyResult.user.soundEffect == true)
		{
			this.objFxBtnOn.SetActive(true);
			this.objFxBtnOff.SetActive(false);
		}
		else
		{
			this.objFxBtnOn.SetActive(false);
			this.objFxBtnOff.SetActive(true);
		}
	}

	/// <summary>
	/// Maps the current language to a text key; any language without a case, such as the beta ones
	/// after Spanish, shows the English label.
	/// </summary>
	public void RefreshUI_Language()
	{
		string tempLabelString = string.Empty;

		switch(LocalizationDB.language)
		{
		case SupportLanguage.Korean:
			tempLabelString = LocalizationControl.GetTextData(
				eTextPath_01.Lobby_LUI, eTextPath_02.Setting, "Language_KOR");
			break;
		case SupportLanguage.English:
			tempLabelString = LocalizationControl.GetTextData(
				eTextPath_01.Lobby_LUI, eTextPath_02.Setting, "Language_ENG");
			break;
		case SupportLanguage.Japanese:
			tempLabelString = LocalizationControl.GetTextData(
				eTextPath_01.Lobby_LUI, eTextPath_02.Setting, "Language_JPN");
			break;
		case SupportLanguage.Thai:
			tempLabelString = LocalizationControl.GetTextData(
				eTextPath_01.Lobby_LUI, eTextPath_02.Setting, "Language_THI");
			break;
		case SupportLanguage.Spanish:
			tempLabelString = LocalizationControl.GetTextData(
				eTextPath_01.Lobby_LUI, eTextPath_02.Setting, "Language_ESP");
			break;
		default :
			tempLabelString = LocalizationControl.GetTextData(
				eTextPath_01.Lobby_LUI, eTextPath_02.Setting, "Language_ENG");
			break;
		}

		lbLanguageBtn.text = tempLabelString;
	}

	/// <summary>
	/// Shows the search background-transition option stored through GlobalData on the Search On/Off
	/// pair.
	/// </summary>
	public void RefreshUI_Vibrate()
	{
		if(GlobalData.GetSearchOption() == true)
		{
			this.objSearchBtnOn.SetActive(true);
			this.objSearchBtnOff.SetActive(false);
		}
		else
		{
			this.objSearchBtnOn.SetActive(false);
			this.objSearchBtnOff.SetActive(true);
		}

	}

	/// <summary>
	/// Runs after the server confirms the change; the alert has a null callback, so the block below
	/// runs at once rather than on dismissal. Lobby BGM starts only if enabled and not already
	/// playing, otherwise it stops.
	/// </summary>
	void UpdateBgm()
	{
		PopUpControl.inst.Alert( 
			LocalizationDB.Dynamic("알림"),LocalizationDB.Dynamic("음악 설정이 변경되었습니다."), null);
		{
			MonoBehaviourInstance<Lobby_UIData_Refresher>.Instance
				.RefreshUIDataInSettingManBGM();

			if(LobbyResult.user.bgm)
			{
				if(!SoundManager.Instance.IsPlaying_BGM())
					SoundManager.Instance.PlaySoundBGM(SoundBGMType.Lobby);
			}
			else
			{
				if(SoundManager.Instance != null)
					SoundManager.Instance.StopSoundBGM();
			}
		}
	}

	public void RefreshUI_Push()
	{
		if(LobbyResult.user.receivePushMsg == true)
		{
			this.objPushOn.SetActive(true);
			this.objPushOff.SetActive(false);
		}
		else
		{
			this.objPushOn.SetActive(false);
			this.objPushOff.SetActive(true);
		}
	}

	/// <summary>
	/// The UI and sound update only in the request's success callback, so a failed request leaves
	/// them as they were.
	/// </summary>
	void OnClickBgmOn()
	{
		MonoBehaviourInstance<Lobby_Request_Manager>.Instance.SetBGM(true ,() =>
			{
				UpdateBgm();
			});
	}
	void OnClickBgmOff()
	{
		MonoBehaviourInstance<Lobby_Request_Manager>.Instance.SetBGM(false ,() =>
			{
				UpdateBgm();
			});
	}
	/// <summary>
	/// Same flow as UpdateBgm, minus the sound control: alert, then refresh through
	/// Lobby_UIData_Refresher.
	/// </summary>
	void UpdateFX()
	{
		PopUpControl.inst.Alert( 
			LocalizationDB.Dynamic("알림"),LocalizationDB.Dynamic("효과음 설정이 변경되었습니다."), null);
		{
			MonoBehaviourInstance<Lobby_UIData_Refresher>.Instance
				.RefreshUIDataInSettingManFX();
		}
	}
	void OnClickFXOn()
	{
		MonoBehaviourInstance<Lobby_Request_Manager>.Instance.SetFX(true ,() =>
			{
				UpdateFX();
			});
	}
	void OnClickFXOff()
	{
		MonoBehaviourInstance<Lobby_Request_Manager>.Instance.SetFX(false ,() =>
			{
				UpdateFX();
			});
	}

	/// <summary>
	/// Stored locally through GlobalData with no server request; the UI is redrawn at once.
	/// </summary>
	void OnClickSearchEffectOn()
	{
		GlobalData.SaveSearchOption(true);
		RefreshUI_Vibrate();
		PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("탐색시 배경 전환 효과를 활성화 합니다"));
	}

	void OnClickSearchEffectOff()
	{
		GlobalData.SaveSearchOption(false);
		RefreshUI_Vibrate();
		PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("탐색시 배경 전환 효과를 비활성화 합니다"));
	}

	/// <summary>
	/// isOn true means enable. The Android push component is added if missing. Enabling first waits
	/// for registration in a coroutine and then updates the state; disabling updates the state
	/// directly.
	/// </summary>
	void OnClickPushOn(bool isOn)
	{
		if (!gameObject.GetComponent<ArchPushHandler_Android>())
		{
			gameObject.AddComponent<ArchPushHandler_Android>();
		}

		pushHandler = gameObject.GetComponent<ArchPushHandler_Android>();
		if (pushHandler == null)
		{
			ArchLogger.Error("[Lobby_Setting_Main.OnClickPushOn] handler is null / isOn = {0}", isOn);
			return;
		}

		// Loading is shown before the state update and hidden only in its completion callback,
		// together with the UI redraw.
		Action delegateRegistPush = () =>
		{
			MonoBehaviourInstance<Lobby_Request_Manager>.inst.LoadingOn();

			pushHandler.UpdatePushState(isOn, () =>
			{
				RefreshUI_Push();
				MonoBehaviourInstance<Lobby_Request_Manager>.inst.LoadingOff();
				if (isOn)
				{
					PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("푸시 알림을 켰습니다. 기기의 설정을 통해\\n블랙서바이벌의 알림을 허용으로 변경해주세요"));
				}
			});
		};

		if (isOn)
		{
			StartCoroutine(WaitRegisterPush(pushHandler, delegateRegistPush));
		}
		else
		{
			delegateRegistPush();
		}
	}

	/// <summary>
	/// Polls IsDone once per frame at end of frame; if it never becomes true the callback never
	/// runs and loading stays shown.
	/// </summary>
	IEnumerator WaitRegisterPush(IPushHandler pushHandler, Action callback)
	{
		MonoBehaviourInstance<Lobby_Request_Manager>.inst.LoadingOn();
		this.pushHandler.RegisterForPush();
		while (!pushHandler.IsDone())
		{
			yield return new WaitForEndOfFrame();
		}

		if (callback != null)
			callback();
	}
		
	/// <summary>
	/// Choosing the current language is rejected locally without a request. Languages whose enum
	/// value is above Spanish are treated as beta: the message key is a fixed prefix joined with
	/// the enum name. In both paths SetLanguage runs only on confirm; the cancel action is null.
	/// </summary>
	void ChangeLanguage(SupportLanguage language)
	{
		if (LocalizationDB.language == language)
		{
			// 같은 언어로 바꾸지 못함 클라에서 체크한 경우 굳이 서버로 요청보내지 않도록 함
			PopUpControl.inst.AlertNoCallback (LocalizationDB.Dynamic ("같은 언어로 변경할 수 없습니다."));
			return;
		}

		if (language > SupportLanguage.Spanish)
		{
			PopUpControl.inst.TwoButtonAlert 
			(LocalizationDB.Dynamic ("알림"),
				string.Format ("{0}\n{1}",
					LocalizationDB.Dynamic (string.Format ("{0}{1}", "베타서비스중", language.ToString ())),
					LocalizationDB.Dynamic ("현재베타서비스중")), () =>
				{
					SetLanguage (language);
				}, null);
		}
		else
		{
			PopUpControl.inst.TwoButtonAlert (LocalizationDB.Dynamic ("알림"), LocalizationDB.Dynamic ("정말로 언어 설정을 변경할까요?"), () =>
				{
					SetLanguage (language);
				}, null);
		}
	}

	/// <summary>
	/// Sets the local language before the request, then sends it converted with FromAppLanguage. On
	/// success the UI is refreshed and a one-button popup is shown; either of its actions runs
	/// onfinishedCallback.
	/// </summary>
	private void SetLanguage(SupportLanguage language)
	{
		LocalizationDB.SetLanguage (language);

		// 타이틀로 이동 시키기 위한 callback
		Action onfinishedCallback = () =>
		{
			if(SoundManager.Instance != null)
				SoundManager.Instance.StopSoundBGM();

			MonoBehaviourInstance<SoundLoader>.inst.UnloadVoiceBank();
			MonoBehaviourInstance<Lobby_Fade>.inst.FadeOut(0.5f, Lobby_Fade.Curve.EaseIn,() => {
				SingletonMonoBehaviour<AssetBundleManager>.Instance.UnLoadLocalizedAssets(AssetBundles.Instance.GetLocalizedAssets());
				AssetBundles.Instance.RemoveLocalizedAssets();
				GlobalData.LoadTitleScene();
			});
		};

		MonoBehaviourInstance<Lobby_Request_Manager>
			.inst.SetLanguae(language.FromAppLanguage(), ()=>
				{
					MonoBehaviourInstance<Lobby_UIData_Refresher>.Instance
						.RefreshUIDataInSettingLanguage();

					RefreshUI_Language();

					PopUpControl.inst.CustomSimplePopup(ButtonCountType.ONE,
						LocalizationDB.Dynamic ("알림"),
						LocalizationDB.Dynamic ("언어가 변경되었습니다."),
						"확인",
						string.Empty,
						() => onfinishedCallback(),
						() => onfinishedCallback());
				});
	}
	
	/// <summary>
	/// Sets the back key status to CLOSE and fades out the clicked collider's parent, the open
	/// detail panel, adding a FadeControl if it has none.
	/// </summary>
	void OnClickDetailOptionBackCollider(GameObject _gameObj)
	{
		GlobalData.BackKeyStatusInScence = BackKeyStatus.CLOSE;

		//faq 가 눌렸을때 알림 수를 0 으로 만들고, UI 를 갱신한다.
		if(_gameObj.GetComponent<ButtonProperty>())
		{
			object obj 						= _gameObj.GetComponent<ButtonProperty>().property;
			if(obj.ToString().Equals("FAQ"))
			{
				// Reads the count again from the SDK, then updates this panel's icon and the
				// lobby's settings icon.
				LobbyResult.helpshiftNotiCount 	= Helpshift.HelpshiftSdk.getInstance().getNotificationCount(false);
				RefeshUI_NewIcon_Helpshift();
				Lobby_Main.Instance.RefeshSettingNewIcon();
			}
		}

		//서브옵션이 비활성화 (레이어 애니메이션은 LayerControl 담당)
		if(! _gameObj.transform.parent.GetComponent<FadeControl>())
			_gameObj.transform.parent.gameObject.AddComponent<FadeControl>();

		_gameObj.transform.parent.GetComponent<FadeControl>().FadeOut();
	}
		
	/// <summary>
	/// Compares the popup's input with its randomCode; on a match the server reset runs and then
	/// RemoveUserNum, otherwise a mismatch alert is shown.
	/// </summary>
	public void ValidationInitRandomCode()
	{
		if (PopUpControl.inst.GetInputValue ().Equals (PopUpControl.inst.randomCode))
		{
			MonoBehaviourInstance<Lobby_Request_Manager>.Instance.SetUserInit(() => {
				RemoveUserNum();
			});
		}
		else
		{
			PopUpControl.inst.AlertNoCallback (LocalizationDB.Dynamic("코드 번호가 일치하지 않습니다."));
		}
	}

	//그동안의 계정정보를 초기화 한다.
	private void RemoveUserNum()
	{
		if(SoundManager.Instance != null)
			SoundManager.Instance.StopSoundBGM();

		GlobalData.SaveEncryptedUserNum(string.Empty);
		GlobalData.LoadScene(SceneName.Title);
	}

	/// <summary>
	/// Requests the reset directly with no code check; reached from UserInfo after one warning
	/// popup.
	/// </summary>
	public void ShowUserInitSelectPopUpOneMore()
	{
		MonoBehaviourInstance<Lobby_Request_Manager>.Instance.SetUserInit(() => {
			RemoveUserNum();
		});
	}

	/// <summary>
	/// Every click plays the button sound first. The case labels match the suffixes of the object
	/// names used in InitConnectObject, such as BgmOn; a null suffix returns, and a name with no
	/// case does nothing further.
	/// </summary>
	public void OnClickSettingMain (GameObject _gameObj)
	{
		SoundManager.Instance.PlaySoundFX(SoundFXType.UI_BTN);

		string _selectedObjName = StringUtil.GetLastIndexString(_gameObj.name);

		if(_selectedObjName == null)
			return;
		switch(_selectedObjName)
		{
		case "Close":
			MonoBehaviourInstance<LayerControl>.Instance.CloseLastPanel();
			break;

		case "Device":
			GlobalData.BackKeyStatusInScence = BackKeyStatus.NONE;
			objDetailOptionDevice.SetActive (true);
			break;

		case "Language":
			GlobalData.BackKeyStatusInScence = BackKeyStatus.NONE;
			objDetailOptionLanguage.SetActive (true);
			break;


		// The visible button shows the current state, so clicking the On button turns the setting
		// off and the Off button turns it on; the same holds for FX, Search and Push.
		case "BgmOn":
			OnClickBgmOff();
			break;
		case "BgmOff":
			OnClickBgmOn();
			break;
		case "FXOn":
			OnClickFXOff();
			break;
		case "FXOff":
			OnClickFXOn();
			break;
		case "SearchOn":
			OnClickSearchEffectOff();
			break;
		case "SearchOff":
			OnClickSearchEffectOn();
			break;
		case "PushOn":
			OnClickPushOn(false);
			break;
		case "PushOff":
			OnClickPushOn(true);
			break;

		case "English":
			ChangeLanguage(SupportLanguage.English);
			break;

		case "Japanese":
			ChangeLanguage(SupportLanguage.Japanese);
			break;

		case "Korean":
			ChangeLanguage(SupportLanguage.Korean);
			break;

		case "Thai":
			ChangeLanguage(SupportLanguage.Thai);
			break;

		case "Spanish":
			ChangeLanguage(SupportLanguage.Spanish);
			break;


		// Ignored while account linking blocks events, so the detail panel stays open.
		case "BackCollider":
			if (social != null && social.isActiveAndEnabled && social.IsBlockEventState) {
				ArchLogger.Debug ("[계정연동 중] 취소방지 Setting_main");
				return;
			}
			OnClickDetailOptionBackCollider (_gameObj);
			break;
		case "GameInfo":
			GlobalData.BackKeyStatusInScence = BackKeyStatus.NONE;
			objDetailOptionGameInfo.SetActive(true);
			break;
		case "Credits":
			MonoBehaviourInstance<Lobby_Request_Manager>.Instance.GetScenarioClearedTaskActAndShowPanel();
			break;
		case "Grade":
			PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("준비중입니다."));
			break;
		case "Forum":
			GlobalData.BackKeyStatusInScence = BackKeyStatus.NONE;
			objDetailOptionForum.SetActive(true);
			break;
		case "NaverCafe":
			GlobalData.GoToCafe();
			break;
		case "Inven":
			// Opens an external wiki page in the browser.
			Application.OpenURL("https://www.reddit.com/r/BlackSurvival/wiki/index");
			break;
		case "AccessTerms":
			MonoBehaviourInstance<LayerControl>.Instance.ShowPanel(Lobby_Setting_Info_AccessTerms.Instance.gameObject);
			MonoBehaviourInstance<LayerControl>.Instance.SetCallbackOnfinished_Ani_Show(
				Lobby_Setting_Info_AccessTerms.Instance.SetActiveOn_AccessTerms_Desc);
			MonoBehaviourInstance<LayerControl>.Instance.SetCallbackBeforeEvent_Ani_Close(
				Lobby_Setting_Info_AccessTerms.Instance.SetActiveFalse_AccessTerms_Desc);
			break;
		case "Problem":
			GlobalData.BackKeyStatusInScence = BackKeyStatus.NONE;
			objDetailOptionProblem.SetActive(true);
			break;
		case "UserInfo":
			PopUpControl.inst.Alert(LocalizationDB.Dynamic("경고"),
				LocalizationDB.Dynamic("모든 데이터를\\n초기화 하시겠습니까?"), () => {
					ShowUserInitSelectPopUpOneMore();
				});
			break;

		case "FAQ":
			Debug.Log("FAQ");
			Singleton<HelpShiftObject>.inst
				.onShowFAQsClick();
			break;

		// Report and Game both open the same conversation screen.
		case "Report":
		case "Game":
			//   버그
			Singleton<HelpShiftObject>.inst
						   .onShowConversationClick();
			//   고객지원

			break;

		// Opens a conversation with the string argument passed to onShowConversationClick.
		case "Suggest":
			//   건의
			Singleton<HelpShiftObject>.inst
				.onShowConversationClick("localization");
			break;
		}
	}
}
