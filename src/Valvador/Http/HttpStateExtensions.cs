/*
 * Enum tests for requests: IsOK accepts only the OK outcome, and IsFinal only the Completed state.
 */
namespace Valvador.Http
{
    public static class HttpStateExtensions
    {
        public static bool IsOK(this HttpResultStates state)
        {
            return state == HttpResultStates.OK;
        }

        public static bool IsFinal(this HttpRequestStates state)
        {
            return state == HttpRequestStates.Completed;
        }
    }
}
