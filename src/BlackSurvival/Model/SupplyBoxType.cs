/*
 * Four supply box kinds, matching the roulette's box rewards.
 */
namespace BlackSurvival.Model
{
    public enum SupplyBoxType
    {
        OFFENSIVE,
        DEFFENSIVE,
        ICE,
        LIGHT_LUNCH
    }
}
