/*
 * Skill state from JSON whose remaining duration and cooldown are read through timeAdjust. That
 * method subtracts half of the current socket latency and clamps the result at zero.
 */
using Newtonsoft.Json;

namespace BlackSurvival.Model
{
	public class SkillStatus
	{
		public float remainDuration
		{
			get
			{
				return this.timeAdjust(this._duration);
			}
			private set
			{
			}
		}

		public float remainCooltime
		{
			get
			{
				return this.timeAdjust(this._cooltime);
			}
			private set
			{
			}
		}

		/// <summary>
		/// Example: time 5 and latency 0.4 give 5 - 0.2 = 4.8; time 0.1 with the same latency gives
		/// -0.1, clamped to 0.
		/// </summary>
		private float timeAdjust(float time)
		{
			// With no Ingame_Socket instance, every adjusted time reads as 0.
			if (Ingame_Socket.Instance == null)
			{
				return 0f;
			}
			float num = time - Ingame_Socket.Instance.GetLatency() / 2f;
			return (num > 0f) ? num : 0f;
		}

		[JsonProperty("csp")]
		public readonly Specialty specialty;

		[JsonProperty("isp")]
		public readonly ItemSpecialty itemSpecialty;

		[JsonProperty("isa")]
		public readonly bool isActivated;

		[JsonProperty("stc")]
		public readonly int stackCount;

		[JsonProperty("stm")]
		public readonly int maxStack;

		[JsonProperty("lta")]
		public readonly string lastTarget;

		[JsonProperty("rdu")]
		public readonly float _duration;

		[JsonProperty("rco")]
		public readonly float _cooltime;
	}
}
