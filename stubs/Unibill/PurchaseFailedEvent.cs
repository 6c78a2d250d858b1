// Stand-in for Unibill's PurchaseFailedEvent: a failed purchase and its reason.
using Unibill;

public class PurchaseFailedEvent
{
    public PurchasableItem PurchasedItem { get; private set; }
    public PurchaseFailureReason Reason { get; private set; }

    public PurchaseFailedEvent(PurchasableItem purchasedItem, PurchaseFailureReason reason)
    {
        PurchasedItem = purchasedItem;
        Reason = reason;
    }
}
