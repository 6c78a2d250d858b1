/*
 * ActionResult subtype carrying a found flag, result map and remaining time.
 */
using System.Collections.Generic;

namespace BlackSurvival.Model
{
	public class SpecialtyEyeOfAzrael : ActionResult
	{
		public bool eyeOfAzraelFound;

		public Dictionary<long, int> eyeOfAzraelResult;

		public float eyeOfAzraelRemainSec;
	}
}
