/*
 * A catalogue product that sells a potential skill, naming it by skill id.
 */
using Newtonsoft.Json;

public class ProductConfigPotentialSkill : ProductConfigData
{
    [JsonProperty("ski")]
    public int skillId;
}
