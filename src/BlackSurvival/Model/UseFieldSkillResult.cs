/*
 * ActionResult subtype collecting the results of a field skill, including location maps and
 * nullable damage and count values.
 */
using System.Collections.Generic;

namespace BlackSurvival.Model
{
	public class UseFieldSkillResult : ActionResult
	{
		public bool openMap;

		public bool trapExists;

		public bool fieldSkillResult;

		public SkillStatus skillStatus;

		/// <summary>
		/// Nullable, so "not sent" stays distinct from a zero value.
		/// </summary>
		public float? releaseDamage;

		public List<EnemyInfomation> enemyInformations;

		public int? enemyCount;

		public List<int> hideAndSeekPlaces;

		public List<int> trapList;

		public Dictionary<int, int> superEyeResult;

		public Dictionary<long, int> eyeOfAzraelResult;

		public Dictionary<int, int> charLocation;

		public Dictionary<int, int> monsterLocation;
	}
}
