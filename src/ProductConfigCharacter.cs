/*
 * A catalogue product that sells a character, naming its class and grade.
 */
using Newtonsoft.Json;

public class ProductConfigCharacter : ProductConfigData
{
    [JsonProperty("ccs")]
    public int characterClass;

    [JsonProperty("cgd")]
    public int characterGrade;
}
