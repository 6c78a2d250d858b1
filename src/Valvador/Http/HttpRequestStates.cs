namespace Valvador.Http
{
    public enum HttpRequestStates
    {
        Initialized,
        Sending,
        Receiving,
        Completed,
    }
}
