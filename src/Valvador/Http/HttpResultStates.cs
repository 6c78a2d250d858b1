/*
 * Outcome of an HttpRequest, which stays None until the exchange ends.
 */
namespace Valvador.Http
{
    public enum HttpResultStates
    {
        None,
        OK,
        Redirected,
        ClientError,
        ServerError,
        Aborted,
        TimedOut,
        Exception,
    }
}
