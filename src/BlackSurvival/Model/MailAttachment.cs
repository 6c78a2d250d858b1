/*
 * Mail attachment record deserialized with short JSON keys; it links a mail number to goods,
 * product, amount and character class.
 */
using Newtonsoft.Json;

namespace BlackSurvival.Model
{
	public class MailAttachment
	{
		[JsonProperty("man")]
		public long mailAttachmentNum;

		[JsonProperty("mnm")]
		public long mailNum;

		[JsonProperty("ccs")]
		public int characterClass;

		[JsonProperty("pdi")]
		public string productId;

		[JsonProperty("gtp")]
		public GoodsType goodsType;

		[JsonProperty("amt")]
		public int amount;

		/// <summary>
		/// Without a JsonProperty attribute, Newtonsoft maps this field by its own name, "free".
		/// </summary>
		public bool free;
	}
}
