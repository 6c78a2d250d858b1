namespace BlackSurvival.Model
{
    /// <summary>
    /// A Google Play purchase: the store's purchase JSON plus its signature.
    /// </summary>
    public class InAppReceipt
    {
        public string orderId;
        public string productId;
        public string developerPayload;
        public string signature;
        public string signedData;
    }
}
