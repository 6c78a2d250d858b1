/// <summary>
/// Text of a UI path key: "{path1}/{path2}/{key}", e.g. "Lobby_LUI/Setting_Info/Terms_Desc".
/// </summary>
public static class LocalizationControl
{
    public static string GetTextData(eTextPath_01 path1, eTextPath_02 path2, string key)
    {
        return LocalizationDB.Dynamic(path1 + "/" + path2 + "/" + key);
    }
}
