/// <summary>
/// What RequestDelegate passes to callbacks: a message and the server's code as ErrorType, or
/// UNKNOWN_ERROR.
/// </summary>
public class RequestDelegateError
{
    public string message;
    public ErrorType errorType;

    public RequestDelegateError(string message, ErrorType errorType)
    {
        this.message = message;
        this.errorType = errorType;
    }
}
