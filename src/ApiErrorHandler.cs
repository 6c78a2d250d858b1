/*
 * Turns server-reported failures into player-facing popups and scene changes. OnServerError first
 * offers the ErrorType to HandleErrorType, which covers session, account, code-redemption, shop
 * and payment failures. Only if that returns false does it switch on the ErrorAction. Both methods
 * return true once a popup or redirect has been started, so a caller can fall back to its own
 * handling on false. GoToTitle and RejoinBattle choose their route by which scene is loaded. From
 * the lobby, RejoinBattle asks the server for the running battle's token before it opens an
 * in-game socket.
 */
using System;

using Valvador.Http;
using UnityEngine;
using BlackSurvival.Model;

public static class ApiErrorHandler
{
    /// <summary>
    /// Both messages are resolved through LocalizationDB once, when the static class first
    /// initializes, not on each use.
    /// </summary>
    public static string MSG_NETWORK_ERROR = LocalizationDB.Dynamic( "연결에 실패하였습니다\\n인터넷 상태를 확인하고\\n다시 시도해 주세요" );

    public static string MSG_BACK_TO_TITLE_SCENE = LocalizationDB.Dynamic("확인을 누르시면 타이틀 화면으로 돌아갑니다.");

    /// <summary>
    /// The message and header are passed to Alert in its own argument order, and action runs when
    /// the alert is dismissed. The callback invokes action without a null check, so action must be
    /// non-null.
    /// </summary>
    public static void Popup( string message , string header , Action action )
    {
        PopUpControl.inst.Alert( header , message , () =>
        {
            action();
        } );
    }

    public static bool OnServerError( ErrorType errorType , ErrorAction errorAction , string message )
    {
        // The ErrorType takes priority. When HandleErrorType recognises it, errorAction is
        // ignored, so SESSION_EXPIRED combined with FORCEUPDATE shows only the session popup.
        if ( HandleErrorType( errorType , message ) == true )
        {
            return true;
        }

        switch ( errorAction )
        {
            case ErrorAction.LOGIN:

                PopUpControl.inst.Error( LocalizationDB.Dynamic("알림") , LocalizationDB.Dynamic("서버와 세션이 만료") , GlobalData.LoadTitleScene );

                break;

            case ErrorAction.FORCEUPDATE:

                PopUpControl.inst.Error( LocalizationDB.Dynamic("알림") , LocalizationDB.Dynamic( "새로운 버전으로 업데이트가 필요합니다." ) , GameUtil.OpenStore );

                break;

            case ErrorAction.BATTLE_RESUME:

                // Unlike the other actions, resume shows no popup at this point; RejoinBattle
                // decides what to do from the loaded scene.
                RejoinBattle();

                break;

            case ErrorAction.CHECK:

				// Here the server's own text is shown, and confirming calls GlobalData.GoToCafe.
				PopUpControl.inst.Error( LocalizationDB.Dynamic("알림") , message , GlobalData.GoToCafe );

                break;

			case ErrorAction.UPDATE_REQUIRED:

				PopUpControl.inst.Error ( LocalizationDB.Dynamic("알림") , message , GameUtil.OpenStore );

				break;

            default:

                // NONE and any other unlisted action report false, which leaves the handling to
                // the caller.
                return false;
        }

        return true;
    }

    /// <summary>
    /// Returns true when errorType has a popup of its own. result starts as true and only the
    /// default branch clears it.
    /// </summary>
    private static bool HandleErrorType(ErrorType errorType, string message)
    {
        bool result = true;

        switch (errorType)
        {
            case ErrorType.SESSION_EXPIRED:

                PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), LocalizationDB.Dynamic("서버와 세션이 만료"), GlobalData.LoadTitleScene);

                break;

            case ErrorType.NO_USER_EXISTS:

                // The stored user number is cleared before the popup, so it is already gone
                // whichever path the confirm callback takes.
                GlobalData.RemoveEncryptedUserNum();

				PopUpControl.inst.Error(LocalizationDB.Dynamic("알림") , LocalizationDB.Dynamic("유저 정보가 일치하지 않습니다.\\n다시 계정을 선택해주세요.") , () =>
                {
                    // A title scene that is already loaded is re-initialised in place instead of
                    // being reloaded.
                    if (GlobalData.IsLoadedScene(SceneName.Title) == true)
                    {
                        SceneTitle.Instance.InitApp();
                    }
                    else
                    {
                        GlobalData.LoadTitleScene();
                    }
                });

                break;

            case ErrorType.NO_MATCH_CODE:
            case ErrorType.EXPIRE_CODE: // 기존 오류코드 모두 동일한 코드(에러타입)로 줍니다
				PopUpControl.inst.Error(LocalizationDB.Dynamic("실패"), LocalizationDB.Dynamic("코드가 맞지 않습니다. 잘못 입력했거나 유효기간이 지났는지 확인해주세요."), null);
                break;

            case ErrorType.NO_CHARACTER_SKIN_EXISTS:
				PopUpControl.inst.Error(LocalizationDB.Dynamic("실패"), LocalizationDB.Dynamic("한번만 구매가능한 상품입니다."), null);
                break;

            case ErrorType.INVALID_PROMOTION:
				PopUpControl.inst.Error(LocalizationDB.Dynamic("실패"), LocalizationDB.Dynamic("저런, 할인 판매 기간이 종료되었습니다."),
                    () =>
                    {
                        // Lobby_Product_Manager may be absent, so promotions are refreshed only
                        // when an instance exists.
                        if (Lobby_Product_Manager.inst != null)
                        {
                            Lobby_Product_Manager.inst.GetPromotions(null);
                        }
                    });

                break;

            case ErrorType.INVALID_PRODUCT_ID_FOR_RECOVER:
				PopUpControl.inst.Error(LocalizationDB.Dynamic("실패"), LocalizationDB.Dynamic("캐릭터 부활 조건이 올바르지 않습니다."), null);
                break;

            case ErrorType.RACK_OF_GEM:
				// The three shortage cases use a callback-less alert, which leaves the current
				// screen as it is.
				PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("보석부족"));
                break;

            case ErrorType.RACK_OF_GOLD:
                PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("금화부족"));
                break;

            case ErrorType.RACK_OF_BEARPOINT:
				PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("포인트부족"));
                break;

            case ErrorType.APACHE_ERROR:

                // A two-button image popup that shows the server message, with GameUtil.GoToCafe
                // and GameUtil.QuitApplication as its two callbacks.
                PopUpControl.inst.Open(new ImagePopup(ButtonCountType.TWO, LocalizationDB.Dynamic("알림"), message, string.Empty, PopupImageFormat.SPRITE, "Common_Engineer", "네이버카페", "확인"), GameUtil.GoToCafe, GameUtil.QuitApplication);

                break;

            case ErrorType.PAYMENT_RECEIPT_HASH_DUPLICATED:
            case ErrorType.PAYMENT_ALREADY_CHARGED:
            case ErrorType.PAYMENT_TOKEN_DUPLICATED:

                // The value falls back to "unknown" when no product manager exists, so the failure
                // log still gets an id.
                string productId1 = "unknown";

                if (Lobby_Product_Manager.inst != null)
                {
                    productId1 = Lobby_Product_Manager.inst.GetInAppProductId();
                }

                // Logged as a failed purchase with the ErrorType name as the reason, e.g.
                // "PAYMENT_ALREADY_CHARGED".
                Singleton<EventLogger>.inst.LogPurchaseResult(false, productId1, errorType.ToString());

                // The header appends the type in brackets, e.g. the localized notice followed by "
                // [PAYMENT_TOKEN_DUPLICATED]". The first callback opens the support conversation
                // and the second is null.
                PopUpControl.inst.Open(new SimplePopup(ButtonCountType.TWO, LocalizationDB.Dynamic("알림") + string.Format(" [{0}]", errorType.ToString()), LocalizationDB.Dynamic("이미 지급이 완료되었습니다.\\n이상이 있을 경우 문의 바랍니다."), "문의", "확인"), () =>
                {
                    Singleton<HelpShiftObject>.inst.onShowConversationClick();
                }, null);

                break;

            case ErrorType.PAYMENT_INVALID_RECEIPT:
            case ErrorType.PAYMENT_INVALID_TOKEN:

                // Same logging and popup shape as the duplicate-payment group, but with a failure
                // header and a message asking the player to take a screenshot.
                string productId2 = "unknown";

                if (Lobby_Product_Manager.inst != null)
                {
                    productId2 = Lobby_Product_Manager.inst.GetInAppProductId();
                }

                Singleton<EventLogger>.inst.LogPurchaseResult(false, productId2, errorType.ToString());

                PopUpControl.inst.Open(new SimplePopup(ButtonCountType.TWO, LocalizationDB.Dynamic("실패") + string.Format(" [{0}]", errorType.ToString()), LocalizationDB.Dynamic("결제에 실패하였습니다.\\n이장면을 스크린샷으로 찍어\\n문의 바랍니다."), "문의", "확인"), () =>
                {
                    Singleton<HelpShiftObject>.inst.onShowConversationClick();
                }, null);

                break;

            default:

                result = false;

                break;
        }

        return result;
    }

    /// <summary>
    /// 타이틀 씬으로 이동
    /// </summary>
    public static void GoToTitle()
    {
        // If the title is already loaded it is re-initialised in place. Otherwise the background
        // music is stopped, when a SoundManager exists, and the title scene is loaded.
        if (GlobalData.IsLoadedScene(SceneName.Title) == true)
        {
            SceneTitle.Instance.InitApp();
        }
        else
        {
            if (SoundManager.Instance != null)
            {
                SoundManager.Instance.StopSoundBGM();
            }

            GlobalData.LoadScene(SceneName.Title);
        }
    }

    /// <summary>
    /// 게임 중인 배틀에 다시 접속
    /// </summary>
    public static void RejoinBattle()
    {
        // In the title scene the running game is started directly. In any scene other than title
        // or lobby, nothing happens.
        if (GlobalData.IsLoadedScene(SceneName.Title) == true)
        {
            SceneTitle.Instance.StartRunningGame();
        }
        else if (GlobalData.IsLoadedScene(SceneName.Lobby) == true)
        {
            // The response is read as MatchMakingApi.MatchMakingResult, which supplies both
            // battleToken and isChatRestricted.
            var req = BattleApi.BattleRunning();

            RequestDelegate.request<MatchMakingApi.MatchMakingResult>( req , ( err , res ) =>
            {
                // A failed request is logged as a failed resume and sends the player back to the
                // title.
                if ( err != null )
                {
                    Singleton<EventLogger>.inst.LogBattleResume( false , err.message );

                    GoToTitle();

                    return;
                }

                // A null token means no battle is running any more; the player stays in the lobby
                // after the popup.
                if ( res.battleToken == null )
                {
                    Singleton<EventLogger>.inst.LogBattleResume( false , "token is null" );

                    PopUpControl.inst.Error( LocalizationDB.Dynamic( "실패" ) , LocalizationDB.Dynamic( "게임이 이미 종료되었습니다." ) , null );

                    return;
                }

				PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), LocalizationDB.Dynamic("진행중인 게임으로 재접속합니다."), () =>
				{
					// The socket is created only after the player confirms and the half-second
					// fade-out has finished.
					Lobby_Fade.inst.FadeOut(0.5f, Lobby_Fade.Curve.EaseIn, () =>
					{
						UnityEngine.GameObject socket_object = Resources.Load("PoolPrefab/Ingame_Socket") as UnityEngine.GameObject;
						UnityEngine.GameObject pref = UnityEngine.GameObject.Instantiate(socket_object) as UnityEngine.GameObject;
						// Unity's Instantiate appends "(Clone)" to the name; renaming the object
						// restores the plain "Ingame_Socket" name.
						pref.name = "Ingame_Socket";

						pref.GetComponent<Ingame_Socket>().StartRejoinRoom(res.battleToken, true, true, res.isChatRestricted);
					});
				}
				);
			} );
        }
    }
}
