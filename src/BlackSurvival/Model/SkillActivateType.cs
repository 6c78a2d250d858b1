/*
 * When a skill applies: passive, field, combat or potential.
 */
namespace BlackSurvival.Model
{
    public enum SkillActivateType
    {
        Passive,
        Field,
        Combat,
        Potential
    }
}
