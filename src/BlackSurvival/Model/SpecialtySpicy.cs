/*
 * ActionResult subtype carrying one float named stealthExpireAt.
 */
namespace BlackSurvival.Model
{
	public class SpecialtySpicy : ActionResult
	{
		public float stealthExpireAt;
	}
}
