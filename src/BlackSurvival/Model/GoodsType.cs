/*
 * Goods type kinds, with the same three values as Goods.
 */
namespace BlackSurvival.Model
{
    public enum GoodsType
    {
        NONE,
        GOLD,
        GEM
    }
}
