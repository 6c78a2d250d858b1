/*
 * One key/value entry, a Goods key with a float value, populated from JSON.
 */
using Newtonsoft.Json;

public class PmfPair {
    [JsonProperty]
    public readonly BlackSurvival.Model.Goods key;
    [JsonProperty]
    public readonly float value;
}
