/*
 * Pack product config whose JSON "pds" array fills the products string list.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

public class ProductConfigPack : ProductConfigData {
    [JsonProperty("pds")]
    public readonly List<string> products;
}
