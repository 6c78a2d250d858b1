/// <summary>
/// An exception that carries a server result's message, its numeric code and its ErrorAction.
/// </summary>
public class ApiException : System.Exception
{
    public ApiException(ApiResultContainer res): base(res.msg)
    {
        Code = res.code;
        ErrorAction = res.errorAction;
    }

    public int Code { get; private set; }
    public ErrorAction ErrorAction { get; private set; }
}
