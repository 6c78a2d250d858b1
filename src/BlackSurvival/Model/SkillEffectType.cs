/*
 * Whether a skill effect has been activated.
 */
namespace BlackSurvival.Model
{
    public enum SkillEffectType
    {
        None,
        Activated
    }
}
