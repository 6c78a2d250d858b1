using UnityEngine;

/// <summary>
/// Per-class monster data; name, desc and watchword are localisation keys (the Korean source text).
/// </summary>
public class MonsterClassData
{
    public int monsterClass;
    public string name;
    public string desc;
    public string watchword;

    public string GetName()
    {
        return LocalizationDB.Dynamic(name);
    }

    public string GetDesc()
    {
        return LocalizationDB.Dynamic(desc);
    }

    public string GetWatchword()
    {
        return LocalizationDB.Dynamic(watchword);
    }

    public Texture2D GetProfileTexture()
    {
        return Resources.Load<Texture2D>(string.Format("Textures/Monster/Profile_{0}", monsterClass));
    }

    public Texture2D GetFullTexture()
    {
        return Resources.Load<Texture2D>(string.Format("Textures/Monster/Full_{0}", monsterClass));
    }
}
