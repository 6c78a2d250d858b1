/*
 * A response envelope whose short JSON keys cod, eac and rst map to code, errorAction and typed
 * results.
 */
using Newtonsoft.Json;

public class ApiResultContainer
{
    [JsonProperty("cod")]
    public int code;

    public string msg;

    [JsonProperty("eac")]
    public ErrorAction errorAction;
}

public class ApiResultContainer<T> : ApiResultContainer
{
    [JsonProperty("rst")]
    public T results;
}
