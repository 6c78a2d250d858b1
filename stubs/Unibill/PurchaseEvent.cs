// Stand-in for Unibill's PurchaseEvent: a completed purchase with its store receipt.
public class PurchaseEvent
{
    public PurchasableItem PurchasedItem { get; private set; }
    public string Receipt { get; private set; }
    public string TransactionId { get; private set; }

    public PurchaseEvent(PurchasableItem purchasedItem, string receipt, string transactionId)
    {
        PurchasedItem = purchasedItem;
        Receipt = receipt;
        TransactionId = transactionId;
    }
}
