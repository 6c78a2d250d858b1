/*
 * Currencies or channels a purchase can be paid through.
 */
namespace BlackSurvival.Model
{
    public enum PurchaseMethod
    {
        NONE,
        GEM,
        GOLD,
        BEARPOINT,
        IAP
    }
}
