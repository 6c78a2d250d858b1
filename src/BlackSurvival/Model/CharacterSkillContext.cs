namespace BlackSurvival.Model
{
    /// <summary>
    /// The in-game state of one of the player's character skills.
    /// </summary>
    public class CharacterSkillContext
    {
        public enum Status
        {
            Ready,
            Cooldown
        }

        public readonly CharacterSpecialtyData characterSpecialtyData;
        public Status status;
        public float cooltime;

        public CharacterSkillContext(CharacterSpecialtyData characterSpecialtyData)
        {
            this.characterSpecialtyData = characterSpecialtyData;
        }

        public SkillActivateType GetActivateType()
        {
            return characterSpecialtyData.specialtyData.activateType;
        }

        /// <summary>
        /// The skill effect to play is named after the skill.
        /// </summary>
        public string GetEffectSkillName()
        {
            return characterSpecialtyData.specialtyData.name;
        }
    }
}
