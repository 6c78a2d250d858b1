/*
 * Purchase log entry from JSON: user number, product id and a timestamp.
 */
using System;
using Newtonsoft.Json;

public class PurchaseHistory
{
	[JsonProperty("usn")]
	public long userNum;

	[JsonProperty("pid")]
	public string productId;

	[JsonProperty("ldt")]
	[JsonConverter(typeof(MicrosecondEpochConverter))]
	public DateTime logDtm;
}
