/*
 * Wraps a specialty with its casting time and force-cancel flag, builds the localized name,
 * tooltip name and description from the specialty's id, and takes the icon from the specialty
 * itself.
 */
namespace BlackSurvival.Model
{
    /// <summary>
    /// The character side of a skill: casting and the texts, keyed by the skill id.
    /// </summary>
    public class CharacterSpecialtyData
    {
        public readonly SpecialtyData specialtyData;
        public readonly float castingTime;
        public readonly bool isForceCancel;

        public CharacterSpecialtyData(SpecialtyData specialtyData, float castingTime, bool isForceCancel)
        {
            this.specialtyData = specialtyData;
            this.castingTime = castingTime;
            this.isForceCancel = isForceCancel;
        }

        public Specialty specialty
        {
            // Passes through the wrapped specialty's value, so it needs a non-null specialtyData.
            get { return specialtyData.specialty; }
        }

        public string GetName()
        {
            // E.g. an id of 12 reads key "Character/Skill_Name/12"; the tooltip name and
            // description use the Skill_TooltipName and Skill_Desc keys the same way.
            return LocalizationDB.Dynamic(string.Format("Character/Skill_Name/{0}", specialtyData.id));
        }

        public string GetCaseByCaseName()
        {
            return LocalizationDB.Dynamic(string.Format("Character/Skill_TooltipName/{0}", specialtyData.id));
        }

        public string GetDesc()
        {
            return LocalizationDB.Dynamic(string.Format("Character/Skill_Desc/{0}", specialtyData.id));
        }

        public string GetIconSprite()
        {
            return specialtyData.GetIconSprite();
        }
    }
}
