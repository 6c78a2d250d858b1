using Newtonsoft.Json;

/// <summary>
/// One weighted entry of a roulette's probability table, pairing a goods kind with its weight.
/// </summary>
public class PmfPair {
    public readonly BlackSurvival.Model.Goods key;
    public readonly float value;
}
