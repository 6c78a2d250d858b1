/// <summary>
/// A gold or experience booster; originalAmount is uses or hours.
/// </summary>
public class ProductConfigBooster : ProductConfigData
{
}
