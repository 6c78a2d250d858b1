/*
 * ActionResult subtype carrying a found flag, int result map and remaining time.
 */
using System.Collections.Generic;

namespace BlackSurvival.Model
{
	public class SpecialtySuperEye : ActionResult
	{
		public bool superEyeFound;

		public Dictionary<int, int> superEyeResult;

		public float superEyeRemainSec;
	}
}
