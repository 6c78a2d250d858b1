/*
 * Lifecycle of an HttpRequest, which only moves forward toward Completed.
 */
namespace Valvador.Http
{
    public enum HttpRequestStates
    {
        Initialized,
        Sending,
        Completed,
    }
}
