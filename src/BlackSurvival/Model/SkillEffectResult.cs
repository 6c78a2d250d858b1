/*
 * Skill effect outcome from JSON, holding specialty ids and health, damage, stat, stamina and item
 * deltas.
 */
using Newtonsoft.Json;

namespace BlackSurvival.Model
{
	public class SkillEffectResult
	{
		/// <summary>
		/// Resolves the raw specialty number into SpecialtyData on each read; nothing is cached.
		/// </summary>
		public SpecialtyData skillData
		{
			get
			{
				// A specialty of 0 returns null, so callers must null-check before use.
				if (this.specialty == 0)
				{
					return null;
				}
				// Casts the int to Specialty and looks it up in GameDB.specialty.
				return GameDB.specialty.Find((Specialty)this.specialty);
			}
		}

		[JsonProperty("csp")]
		public readonly int specialty;

		[JsonProperty("isp")]
		public readonly int itemSpecialty;

		[JsonProperty("phv")]
		public float plusHealthValue;

		[JsonProperty("pdv")]
		public readonly float plusDamageValue;

		[JsonProperty("mdv")]
		public readonly float minusDamageValue;

		[JsonProperty("pit")]
		public int plusItemType;

		[JsonProperty("piq")]
		public int plusItemQuantity;

		[JsonProperty("psa")]
		public float plusStatAttackValue;

		[JsonProperty("psd")]
		public float plusStatDefenseValue;

		[JsonProperty("msv")]
		public readonly float minusStaminaValue;
	}
}
