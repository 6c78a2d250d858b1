/*
 * A field character's nickname, skin, stance, abilities, combat stats and familiarity with each
 * weapon type.
 */
using System.Collections.Generic;

namespace BlackSurvival.Model
{
    public class FieldCharacter
    {
        public class CharacterAbility
        {
            public int level;
            public float exp;
            public float health;
            public float maxHealth;
            public float stamina;
            public float maxStamina;
        }

        public string userNickname;
        public int activeCharacterSkinType;
        /// <summary>
        /// Created along with the character, so it is not null unless reassigned.
        /// </summary>
        public CharacterAbility characterAbility = new CharacterAbility();
        public CharacterStance characterStance;
        public float CharacterOffence;
        public float CharacterDefence;
        public Dictionary<WeaponType, float> familiarity = new Dictionary<WeaponType, float>();

        public float GetFamiliarity(WeaponType weaponType)
        {
            float value;
            // A weapon type with no entry counts as familiarity 0.
            return familiarity.TryGetValue(weaponType, out value) ? value : 0f;
        }

        public int GetVeteranGradeByWeaponType(WeaponType weaponType)
        {
            // Converts that familiarity with VeteranGradeExtension.FromFamiliarity and returns the
            // grade as its number.
            return (int)VeteranGradeExtension.FromFamiliarity(GetFamiliarity(weaponType));
        }
    }
}
