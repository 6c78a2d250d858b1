using BlackSurvival.Model;
using Newtonsoft.Json;

/// <summary>
/// One catalogue product; the short JSON keys are those of the server's Product.
/// </summary>
public class ProductConfigData
{
    [JsonProperty("pid")]
    public string productId;

    [JsonProperty("ptp")]
    public ProductType productType;

    [JsonProperty("opr")]
    public int originalPrice;

    [JsonProperty("amt")]
    public int originalAmount;

    [JsonProperty("pmt")]
    public PurchaseMethod purchaseMethod;
}
