/*
 * Roulette product config whose JSON "pmf" array becomes a list of PmfPair entries.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

public class ProductConfigRoulette : ProductConfigData {
    [JsonProperty("pmf")]
    public readonly List<PmfPair> pmf;
}
