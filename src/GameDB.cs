using BlackSurvival.Model;

/// <summary>
/// The game data tables, filled by GameDBLoader.Load.
/// </summary>
public static class GameDB
{
    public static ItemDB item;
    public static CharacterDB character;
    public static MonsterDB monster;
    public static NavigationDB navigation;
    public static FieldTypeDB fieldType;
    public static BattleDB battle;
    public static SpecialtyDB specialty;
    public static ProductDB product;
    public static ScenarioDB scenario;
}
