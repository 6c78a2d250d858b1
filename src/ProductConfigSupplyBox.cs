/*
 * A catalogue product that sells a supply box, naming its box type.
 */
using BlackSurvival.Model;
using Newtonsoft.Json;

public class ProductConfigSupplyBox : ProductConfigData
{
    [JsonProperty("sbt")]
    public SupplyBoxType supplyBoxType;
}
