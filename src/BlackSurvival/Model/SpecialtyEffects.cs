/*
 * Formats an external-skill log line from specialty, nickname, damage and field type.
 */
using Newtonsoft.Json;

namespace BlackSurvival.Model
{
	public class SpecialtyEffects
	{
		public string GetActionLog()
		{
			// The localization key is built from the specialty's numeric value; the template is
			// then filled with nickname, damage and field name.
			return string.Format(LocalizationDB.Dynamic(string.Format("외부스킬발동_{0}", (int)this.specialty)), this.nickname, this.damage, GameDB.fieldType.GetFieldName(this.fieldType));
		}

		public Specialty specialty;

		public string nickname;

		public int damage;

		public int fieldType;
	}
}
