using System;
using System.Collections;
using Valvador.Http;

/// <summary>
/// Runs a request as a coroutine on the frame loop and calls back with (null, result) or
/// (error, null). A server error code also goes through ApiErrorHandler.OnServerError; transport
/// failures are left to the callback.
/// </summary>
public class RequestDelegate : SingletonMonoBehaviour<RequestDelegate>
{
    protected override void OnAwakeSingleton()
    {
        DontDestroyOnLoad(gameObject);
    }

    public static void request<T>(HttpRequest req, Action<RequestDelegateError, T> callback) where T : class
    {
        Instance.StartCoroutine(Run(req, callback));
    }

    private static IEnumerator Run<T>(HttpRequest req, Action<RequestDelegateError, T> callback) where T : class
    {
        using (req)
        {
            yield return req;

            RequestDelegateError error = null;
            T result = null;

            if (req.ResultState.IsOK())
            {
                result = ApiRequestHandler.Process<T>(req, () =>
                {
                    var exception = (ApiException)req.Tag;
                    error = new RequestDelegateError(exception.Message, (ErrorType)exception.Code);
                    ApiErrorHandler.OnServerError(error.errorType, exception.ErrorAction, exception.Message);
                });
            }

            if (result == null && error == null)
            {
                error = new RequestDelegateError(req.Exception != null ? req.Exception.Message : req.ResultState + " " + req.StatusCode, ErrorType.UNKNOWN_ERROR);
            }

            if (callback != null)
            {
                callback(error, result);
            }
        }
    }
}
