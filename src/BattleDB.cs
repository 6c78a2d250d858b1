using System.Collections.Generic;

/// <summary>
/// Battle tables: the rates of each stance.
/// </summary>
public class BattleDB
{
    private readonly List<StanceData> stances;

    public BattleDB(List<StanceData> stances)
    {
        this.stances = stances;
    }

    /// <summary>
    /// Logs and gives null for an unknown stance.
    /// </summary>
    public StanceData GetStanceData(int stance)
    {
        var data = stances.Find(x => (int)x.stance == stance);
        if (data == null)
        {
            ArchLogger.Error("[BattleDB.GetStanceData] Failed to find stance: {0}", stance);
        }
        return data;
    }
}
