using System.Collections.Generic;

namespace BlackSurvival.Model
{
    /// <summary>
    /// What is shown of another player met on the field.
    /// </summary>
    public class EnemyInfomation
    {
        public string userNickname;
        public string userWatchword;
        public int activeCharacterSkinType;
        public float health;
        public float maxHealth;
        public int weaponType;
        public float familiarity;
        public int FieldCharacterLevel;
        public List<WoundType> woundedTypes;
        public Equipments equipments;
    }
}
