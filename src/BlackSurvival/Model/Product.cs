/*
 * Shop product record from JSON, with original and sale price, amount, promotion and purchase
 * method.
 */
using Newtonsoft.Json;

namespace BlackSurvival.Model
{
	public class Product
	{
		[JsonProperty("pid")]
		public string productId;

		[JsonProperty("ptp")]
		public ProductType productType;

		[JsonProperty("opr")]
		public float originalPrice;

		[JsonProperty("spr")]
		public float salePrice;

		[JsonProperty("amt")]
		public int originalAmount;

		/// <summary>
		/// Holds nested Promotion data, deserialized from key "prm".
		/// </summary>
		[JsonProperty("prm")]
		public Promotion promotion;

		[JsonProperty("pmt")]
		public PurchaseMethod purchaseMethod;
	}
}
