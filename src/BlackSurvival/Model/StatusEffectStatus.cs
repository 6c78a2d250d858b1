/*
 * Wrapper holding one StatusEffect under JSON key "statusEffect".
 */
using Newtonsoft.Json;

namespace BlackSurvival.Model
{
	public class StatusEffectStatus
	{
		[JsonProperty("statusEffect")]
		public StatusEffect statusEffect;
	}
}
