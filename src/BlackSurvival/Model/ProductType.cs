/*
 * Kinds of purchasable products, with NONE for no product.
 */
namespace BlackSurvival.Model
{
    public enum ProductType
    {
        NONE,
        GOLD,
        GEM,
        REVIVE,
        NICKNAME
    }
}
