/*
 * User settings from JSON: background music, sound effects and push-notification flags.
 */
using Newtonsoft.Json;

namespace BlackSurvival.Model
{
	public class Setting
	{
		[JsonProperty("bgm")]
		public bool bgm;

		[JsonProperty("sef")]
		public bool soundEffect;

		[JsonProperty("rvp")]
		public bool recvPush;
	}
}
