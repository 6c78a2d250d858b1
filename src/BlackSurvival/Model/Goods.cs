/*
 * Currency kinds: NONE, GOLD or GEM.
 */
namespace BlackSurvival.Model
{
    public enum Goods
    {
        NONE,
        GOLD,
        GEM
    }
}
