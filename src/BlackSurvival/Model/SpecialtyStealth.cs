/*
 * ActionResult subtype carrying one float named stealthExpireAt.
 */
namespace BlackSurvival.Model
{
	public class SpecialtyStealth : ActionResult
	{
		public float stealthExpireAt;
	}
}
