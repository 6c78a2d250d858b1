// Stand-in for Unibill's PurchaseFailureReason: why a purchase failed.
namespace Unibill
{
    public enum PurchaseFailureReason
    {
        PAYMENT_DECLINED,
    }
}
