/*
 * Roulette reward entry from JSON: an amount, a reward type and ctc.
 */
using Newtonsoft.Json;

namespace BlackSurvival.Model
{
	public class RouletteReward
	{
		[JsonProperty("amt")]
		public int amount;

		[JsonProperty("rrt")]
		public RouletteRewardType rouletteRewardType;

		[JsonProperty("ctc")]
		public int ctc;
	}
}
