using System;

/// <summary>
/// The API server's root comes from the GAME_SERVER_URL setting until SetServerUrl replaces it.
/// </summary>
public static class ApiConstants
{
    private static string serverUrl;

    public static string RootHttpsUrl
    {
        get
        {
            string url = serverUrl != null ? serverUrl : Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            return url != null ? url.TrimEnd('/') : string.Empty;
        }
    }

    public static void SetServerUrl(string uri)
    {
        serverUrl = uri;
    }

    public static string Url(string path)
    {
        return RootHttpsUrl + path;
    }

    public static string Url(string format, params object[] args)
    {
        return Url(string.Format(format, args));
    }
}
