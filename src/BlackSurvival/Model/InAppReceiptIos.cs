/*
 * Receipt of an iOS in-app purchase: product, transaction and receipt payload.
 */
namespace BlackSurvival.Model
{
    public class InAppReceiptIos
    {
        public string productId;
        public string transactionId;
        public string receiptData;
    }
}
