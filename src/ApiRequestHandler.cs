/*
 * Central parser for HTTP API responses, and the place where every failure becomes a popup.
 * Process hands a completed HttpRequest to the singleton instance. An envelope with code 200
 * yields its results, and a login result also re-seeds the session header. Any other code is
 * recorded in LobbyResult, attached to req.Tag as an ApiException, and passed either to the
 * caller's errorCallback or to HandleErrorAction, while transport failures go to HandleHttpError.
 * Every failure path returns null, so callers must treat null as already handled.
 */
using System;
using System.Diagnostics;
using System.Text;
using BlackSurvival.Model;
using Newtonsoft.Json;
using Valvador.Http;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Uri = System.Uri;

public class ApiRequestHandler : SingletonMonoBehaviour<ApiRequestHandler>
{
	/// <summary>
	/// The static constructor registers the Accept header once, before the type is first used.
	/// </summary>
	static ApiRequestHandler()
	{
		HttpRequestFactory.SetHeader("Accept", "*/*");
	}

    /// <summary>
    /// The defaults (shard 0, no key) are for use before login; HandleLoginResult calls this again
    /// with the shard and key issued by the server.
    /// </summary>
    public static void InitSessionHeader(int shardNum = 0, string sessionKey = null)
    {
		var uri = new Uri (ApiConstants.RootHttpsUrl);

		var session = Session.Create(shardNum, sessionKey);
		var json = JsonConvert.SerializeObject(session);
		ArchLogger.Log("Session => shardNum={0}", shardNum);

		// The Session is serialized to JSON, and its UTF-8 bytes are Base64-encoded so the header
		// value is plain ASCII.
		var base64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(json));

		HttpRequestFactory.SetHeader("User-Agent", "BlackSurvival/" + session.appVersion);
		HttpRequestFactory.SetHeader(uri.Host, "X-Bs-Session", base64);

        // The app version sent in User-Agent is also recorded as LobbyResult.newestAppVer.
        LobbyResult.newestAppVer = session.appVersion;
	}

    /// <summary>
    /// Without a callback, a non-200 code is handled by the popups in HandleErrorAction.
    /// </summary>
    public static T Process<T>(HttpRequest req) where T : class
    {
        return SingletonMonoBehaviour<ApiRequestHandler>.Instance._Process<T>(req, null);
    }

    /// <summary>
    /// With errorCallback, a non-200 code skips the built-in popups, and the caller can read the
    /// ApiException from req.Tag. Parse and transport failures still show popups.
    /// </summary>
    public static T Process<T>(HttpRequest req, Action errorCallback) where T : class
    {
        return SingletonMonoBehaviour<ApiRequestHandler>.Instance._Process<T>(req, errorCallback);
    }

    protected override void OnAwakeSingleton()
    {
        
    }

    protected override void OnDestroySingleton()
    {
    }

    private static string LogColorful(string _Log)
    {
        return _Log;
    }

    private T _Process<T>(HttpRequest req, Action errorCallback) where T : class
    {
        ArchLogger.Log("<color=#00FF7F>[API: RESULT]</color> " + req.ResponseText);

        if (req.ResultState.IsOK() == true)
        {
            ApiResultContainer<T> container;

            try
            {
                // A JSON parse failure is handled like a transport failure: it is logged with the
                // method, url, type and body, then the generic communication-error popup is shown.
                container = req.ResponseJson<ApiResultContainer<T>>();
            }
            catch (Exception exception)
            {
                ArchLogger.Warning("HttpRequest json exception : method={0}, url={1}, resultType={2}, responseText={3}", req.Method, req.Url, typeof(T).Name, req.ResponseText);
                ArchLogger.Exception(exception);

                OnUnhandledException();

                return null;
            }

            // Only envelope code 200 counts as success; an HTTP OK status alone is not enough.
            if (container.code == 200)
            {
                if (container.results == null)
                {
                    // A missing rst becomes a new T, so a successful call never returns null. T
                    // therefore needs a public parameterless constructor, or this call throws.
                    container.results = Activator.CreateInstance<T>();
                }

                // A login response re-initialises the session header with the newly issued shard
                // and key before the caller sees the result.
                if (typeof(T) == typeof(UserApi.LoginResult))
                {
                    HandleLoginResult(container.results as UserApi.LoginResult);
                }

                return container.results;
            }

            // Stored globally so that later handlers, such as Login and the NONE branch, can
            // inspect the code and message.
            LobbyResult.resultCode = container.code;
            LobbyResult.serverErrorMsg = container.msg;

            ArchLogger.Warning("code={0}, msg={1}, errorAction={2}", container.code, container.msg, container.errorAction);

            // Attached before the callback runs, so an errorCallback can read the code and action
            // from req.Tag.
            req.Tag = new ApiException(container);

            if (errorCallback != null)
            {
                errorCallback();

                return null;
            }

            HandleErrorAction(container.errorAction, container.msg);
        }
        else
        {
            if (req.Exception != null)
            {
                // The exception text is stored first; the On* fallbacks set their own text only
                // when this is still empty.
                LobbyResult.serverErrorMsg = req.Exception.Message;
            }

            HandleHttpError(req);
        }

        return null;
    }

    private void HandleLoginResult(UserApi.LoginResult loginResult)
    {
        InitSessionHeader(loginResult.session.shardNum, loginResult.session.sessionKey);
    }

    /// <summary>
    /// Dispatches a non-200 result by its ErrorAction. Any action not listed here shows no popup.
    /// </summary>
    private void HandleErrorAction(ErrorAction errorAction, string msg)
    {
        UnityEngine.Debug.Log($"[HandleErrorAction] :: { errorAction } || { msg }");

        switch (errorAction)
        {
            case ErrorAction.NONE:

                // In the in-game scene, every NONE error leads back to the title, whether or not
                // scenario mode is on.
                if (GlobalData.IsLoadedScene(SceneName.Ingame) == true)
                {
                    if (GlobalData.IsScenarioMode == true)
                    {
						PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), msg, GoToTitleScene);
                    }
                    else
                    {
						PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), msg, GoToTitleScene);
                    }
                }
                else
                {
                    // Outside the game scene, the envelope code stored in LobbyResult.resultCode
                    // is reinterpreted as an ErrorType to pick the follow-up.
                    var errorType = (ErrorType)LobbyResult.resultCode;

                    switch (errorType)
                    {
                        case ErrorType.BATTLE_WAITING:

							PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), msg, GoToTitleScene);

                            break;

                        case ErrorType.APACHE_ERROR:

							PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), msg, GlobalData.Quit);

                            break;

                        case ErrorType.NO_ATTACHMENT_EXISTS:

							// Confirming calls DeleteSelectedMail on Lobby_Request_Manager.
							PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), msg, Lobby_Request_Manager.Instance.DeleteSelectedMail);

                            break;

                        case ErrorType.UNKNOWN_ERROR:

							PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), msg, GoToTitleScene);

                            break;

                        default:

                            // In an active wait room, the header shows the raw ErrorType name and
                            // confirming closes the last panel. Elsewhere the popup simply closes.
                            if (Lobby_WaitRoom.Instance != null && Lobby_WaitRoom.Instance.gameObject.activeSelf == true)
                            {
								PopUpControl.inst.Error(errorType.ToString(), msg, LayerControl.Instance.CloseLastPanel);
                            }
                            else
                            {
								PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), msg, null);
                            }

                            break;
                    }
                }

                break;

            case ErrorAction.LOGIN:

                Login(msg);

                break;

            case ErrorAction.FORCEUPDATE:

                ForceUpdate(msg);

                break;

            case ErrorAction.BATTLE_RESUME:

                // The resume starts directly when a SceneTitle instance exists. Otherwise the
                // message is shown and the title scene is loaded.
                if (SceneTitle.Instance != null)
                {
                    SceneTitle.Instance.StartRunningGame();
                }
                else
                {
					PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), msg, GlobalData.LoadTitleScene);
                }

                break;
        }
    }

    /// <summary>
    /// Maps a non-OK HttpResultStates value to a popup. Server error, time-out and exception get
    /// dedicated handlers, while redirect, client error and abort go to OnUnhandledException with
    /// the status code text.
    /// </summary>
    private void HandleHttpError(HttpRequest req)
    {
        switch (req.ResultState)
        {
            case HttpResultStates.Redirected:

                ArchLogger.Warning("HttpRequest redirected : method={0}, url={1}", req.Method, req.Url);
				
				OnUnhandledException(req.StatusCode.ToString());

                break;

            case HttpResultStates.ClientError:

                ArchLogger.Warning("HttpRequest client error : method={0}, url={1}, statusCode={2}, responseText={3}", req.Method, req.Url, req.StatusCode, req.ResponseText);

                OnUnhandledException(req.StatusCode.ToString());

                break;

            case HttpResultStates.ServerError:

                ArchLogger.Warning("HttpRequest server error : method={0}, url={1}, statusCode={2}, responseText={3}", req.Method, req.Url, req.StatusCode, req.ResponseText);

                OnServerError();

                break;

            case HttpResultStates.Aborted:

                ArchLogger.Warning("HttpRequest aborted : method={0}, url={1}", req.Method, req.Url);

                OnUnhandledException(req.StatusCode.ToString());

                break;

            case HttpResultStates.TimedOut:

                ArchLogger.Log("HttpRequest timed out : method={0}, url={1}", req.Method, req.Url);

                OnTimedOut();

                break;

            case HttpResultStates.Exception:

                ArchLogger.Warning("HttpRequest exception : method={0}, url={1}", req.Method, req.Url);

                // When no exception object is present, this branch only writes a debug log and
                // shows no popup.
                if (req.Exception == null)
                {
                    Debug.Log("[Exception] = Null");

                    return;
                }

                ArchLogger.Exception(req.Exception);

                // Both the unhandled-exception popup and the network-error popup are requested
                // here, in that order.
                OnUnhandledException(req.StatusCode.ToString());

                OnExceptionError();

                break;
            default:

                Debug.Log("[CHECK DEBUG HANDLE HTTP ERROR]");

                break;
        }
    }

    private void Login(string msg)
    {
        if (GlobalData.IsLoadedScene(SceneName.Title) == true)
        {
			PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), LocalizationDB.Dynamic("로그인 실패"), ReTryLogin);
        }
        else
        {
            // Outside the title, the stored result code separates an expired session from other
            // login failures; both lead back to the title.
            if (LobbyResult.resultCode == (int)ErrorType.SESSION_EXPIRED)
            {
				PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), LocalizationDB.Dynamic("서버와 세션이 만료"), GoToTitleScene);
            }
            else
            {
				PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), LocalizationDB.Dynamic("로그인 실패"), GoToTitleScene);
            }
        }
    }

    private void ForceUpdate(string msg)
    {
        // A null or empty server text is replaced by a localized update-required message.
        if (string.IsNullOrEmpty(msg) == true)
        {
            msg = LocalizationDB.Dynamic("새로운 버전으로 업데이트가 필요합니다.");
        }
        
		PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), msg, GameUtil.OpenStore);
    }

    private void OnTimedOut()
    {
        // This and the next two fallbacks fill LobbyResult.serverErrorMsg only when nothing more
        // specific was stored; the popup text itself is fixed.
        if (string.IsNullOrEmpty(LobbyResult.serverErrorMsg) == true)
        {
            LobbyResult.serverErrorMsg = LocalizationDB.Dynamic("접속 시간 초과");
        }

        PopUpControl.inst.Error(LocalizationDB.Dynamic("요청 시간 초과"), LocalizationDB.Dynamic("서버 요청이 실패했습니다.\\n네트워크 상태를 점검해주세요."), GoToTitleScene);
    }

    private void OnServerError()
    {
        if (string.IsNullOrEmpty(LobbyResult.serverErrorMsg) == true)
        {
            LobbyResult.serverErrorMsg = LocalizationDB.Dynamic("서버 에러");
        }

        PopUpControl.inst.Error(LocalizationDB.Dynamic("서버 에러"), LocalizationDB.Dynamic("서버 요청이 실패했습니다.\\n네트워크 상태를 점검해주세요."), GoToTitleScene);
    }

    private void OnExceptionError()
    {
        if (string.IsNullOrEmpty(LobbyResult.serverErrorMsg) == true)
        {
            LobbyResult.serverErrorMsg = LocalizationDB.Dynamic("예외 오류");
        }

        PopUpControl.inst.Error(LocalizationDB.Dynamic("네트워크 오류"), LocalizationDB.Dynamic("서버 요청이 실패했습니다.\\n네트워크 상태를 점검해주세요."), GoToTitleScene);
    }

    private void OnUnhandledException(string statusCode = "")
    {
        if (string.IsNullOrEmpty(LobbyResult.serverErrorMsg) == true)
        {
            LobbyResult.serverErrorMsg = "Resource not exists";
        }

        // An empty statusCode, as on the JSON parse path, gives the "[404]" header. Otherwise the
        // header is the status code text followed by " : OnUnhandledException".
        if ( string.IsNullOrEmpty ( statusCode ) )
        {
			PopUpControl.inst.Error("[404]OnUnhandledException", LocalizationDB.Dynamic("통신 에러가 발생했습니다"), GoToTitleScene);
        }
        else
        {
            PopUpControl.inst.Error ( statusCode + " : OnUnhandledException" , LocalizationDB.Dynamic ( "통신 에러가 발생했습니다" ) , GoToTitleScene );
        }
    }

    private void ReTryLogin()
    {
        // The retry re-initialises only while the title is loaded; otherwise it does nothing.
        if (GlobalData.IsLoadedScene(SceneName.Title) == true)
        {
            SceneTitle.Instance.InitApp();
        }
    }

    private void GoToTitleScene()
    {
        // Unlike ApiErrorHandler.GoToTitle, this stops the background music in both branches.
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.StopSoundBGM();
        }

        if (GlobalData.IsLoadedScene(SceneName.Title) == true)
        {
            SceneTitle.Instance.InitApp();
        }
        else
        {
            GlobalData.LoadScene(SceneName.Title);
        }
    }
}
