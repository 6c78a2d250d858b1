/*
 * An ActionResult subtype adding two float timing fields for ContreAttaque.
 */
namespace BlackSurvival.Model
{
	public class ContreAttaque : ActionResult
	{
		public float ContreAttaqueExpiredSec;

		public float ContreAttaqueRemainSec;
	}
}
