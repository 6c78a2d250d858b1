namespace BlackSurvival.Model
{
    /// <summary>
    /// The value is the skill's id in the data; potential skills start at 6001.
    /// </summary>
    public enum Specialty
    {
        NONE = 0,
        BATTLE_17VS1,
        HUMAN_TORPEDO,
        THROW,
        RESILLIENT,
        CHANCE = 6001
    }
}
