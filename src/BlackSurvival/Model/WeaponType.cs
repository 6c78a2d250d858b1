/*
 * Weapon kinds with NONE as zero; the names also build the attack effect sprite names.
 */
namespace BlackSurvival.Model
{
    public enum WeaponType
    {
        NONE,
        BLADE,
        BOW,
        BLUNT,
        GUN,
        STAB,
        PUNCH,
        THROW,
        BLADE_STAB
    }
}
