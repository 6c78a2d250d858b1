using BlackSurvival.Model;

/// <summary>
/// The rate changes a stance gives, in percent.
/// </summary>
public class StanceData
{
    public CharacterStance stance;
    public float offenceRate;
    public float deffenceRate;
    public float findEnemyRate;
    public float befindEnemyRate;
    public float itemFindRate;
}
