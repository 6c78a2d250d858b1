/*
 * A catalogue product that sells a character skin, naming its skin type.
 */
using Newtonsoft.Json;

public class ProductConfigCharacterSkin : ProductConfigData
{
    [JsonProperty("cst")]
    public int characterSkinType;
}
