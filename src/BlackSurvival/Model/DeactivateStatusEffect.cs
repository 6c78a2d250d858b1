/*
 * Payload that names one StatusEffectType, read from JSON key "statusEffect".
 */
using Newtonsoft.Json;

namespace BlackSurvival.Model
{
	public class DeactivateStatusEffect
	{
		[JsonProperty("statusEffect")]
		public StatusEffectType effectType;
	}
}
