/*
 * ActionResult subtype carrying a trap-present flag and a list of ints.
 */
using System.Collections.Generic;

namespace BlackSurvival.Model
{
	public class SpecialtyTrap : ActionResult
	{
		public bool trapExists;

		public List<int> trapList;
	}
}
