namespace BlackSurvival.Model
{
    /// <summary>
    /// The value is the index of the effect's texts in the localisation table.
    /// </summary>
    public enum StatusEffectType
    {
        Misfortune,
        Stigma,
        Judgement,
        Unfair_Bargain,
        Bare_Hands,
        Burn,
        Alma,
        LegShot,
        Hunting_Trap,
        Arteriotomy,
        Avoid_My_Trap,
        Duende
    }
}
