/*
 * Outcome of a weapon enhancement attempt: fail or success.
 */
namespace BlackSurvival.Model
{
    public enum WeaponEnhanceResult
    {
        FAIL,
        SUCCESS
    }
}
