// Stand-in for Unibill's PurchasableItem: one store product from the billing inventory.
public class PurchasableItem
{
    public string Id;
    public string name;
    public bool AvailableToPurchase;
    public string localizedTitle;
    public string localizedDescription;
    public string isoCurrencySymbol;
    public decimal priceInLocalCurrency;
    public string localizedPriceString;
}
