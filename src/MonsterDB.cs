/*
 * Holds monster records and monster class records and answers lookups by an integer class id. The
 * Model constructor adopts the supplied lists by reference. The name, description and texture
 * getters all go through FindClass and return empty or null when no class matches.
 */
using System.Collections.Generic;
using UnityEngine;

public class MonsterDB
{
    /// <summary>
    /// Input shape for the second constructor; its lists become this instance's lists without being
    /// copied.
    /// </summary>
    public class Model
    {
        public List<MonsterData> monsters;
        public List<MonsterClassData> monsterClasses;
    }

    private readonly List<MonsterData> monsters;
    private readonly List<MonsterClassData> monsterClasses;

    public MonsterDB() {
        monsters = new List<MonsterData>();
        monsterClasses = new List<MonsterClassData>();
    }

    public MonsterDB(Model model)
    {
        monsters = model.monsters;
        monsterClasses = model.monsterClasses;
    }

    public List<MonsterData> Find(int monsterClass)
    {
        // Casts each record's monster enum to int before comparing, so 3 matches records whose
        // monster value is 3. Returns an empty list when none match.
        return monsters.FindAll(data => ((int)data.monster) == monsterClass);
    }

    public MonsterClassData FindClass(int monsterClass)
    {
        return monsterClasses.Find(data => data.monsterClass == monsterClass);
    }

    public string GetName(int monsterClass)
    {
        var monsterClassData = FindClass(monsterClass);
        if (monsterClassData == null) { return string.Empty; }

        return monsterClassData.GetName();
    }

    public string GetDesc(int monsterClass)
    {
        var monsterClassData = FindClass(monsterClass);
        if (monsterClassData == null) { return string.Empty; }

        return monsterClassData.GetDesc();
    }

    public Texture2D GetProfileTexture(int monsterClass)
    {
        var monsterClassData = FindClass(monsterClass);
        if (monsterClassData == null) { return null; }

        return monsterClassData.GetProfileTexture();
    }

    public Texture2D GetFullTexture(int monsterClass)
    {
        var monsterClassData = FindClass(monsterClass);
        if (monsterClassData == null) { return null; }

        return monsterClassData.GetFullTexture();
    }
}
