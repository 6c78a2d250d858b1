/*
 * ActionResult subtype carrying a found flag, place list and remaining time.
 */
using System.Collections.Generic;

namespace BlackSurvival.Model
{
	public class SpecialtyHideAndSeek : ActionResult
	{
		public bool hideAndSeekFound;

		public List<int> hideAndSeekPlaces;

		public float hideAndSeekRemainSec;
	}
}
