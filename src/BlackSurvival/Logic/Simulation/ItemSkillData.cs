/*
 * An item skill identified by its item specialty: the enum's number is the skill id, and the name,
 * description, cooldown text and icon name are all built from it.
 */
using BlackSurvival.Model;

namespace BlackSurvival.Logic.Simulation
{
    /// <summary>
    /// An item skill; texts and icon are keyed by the item specialty number.
    /// </summary>
    public class ItemSkillData : SkillDataBase
    {
        public readonly ItemSpecialty itemSpecialty;

        public ItemSkillData(ItemSpecialty itemSpecialty) : base(Type.Item, null, null)
        {
            this.itemSpecialty = itemSpecialty;
        }

        public override string GetSkillId()
        {
            // E.g. a specialty with value 7 gives id "7", name key "Item/Skill_Name/7" and icon
            // "ItemSkillIcon_7".
            return ((int)itemSpecialty).ToString();
        }

        public override string GetName()
        {
            return LocalizationDB.Dynamic(string.Format("Item/Skill_Name/{0}", GetSkillId()));
        }

        public override string GetDesc()
        {
            return LocalizationDB.Dynamic(string.Format("Item/Skill_Desc/{0}", GetSkillId()));
        }

        public override string GetDescCondition()
        {
            // The cooldown text is looked up through IgnoreDynamic, unlike the name and
            // description, which use Dynamic.
            return LocalizationDB.IgnoreDynamic(string.Format("Item/Skill_Cooldown/{0}", GetSkillId()));
        }

        public override string GetIconSprite()
        {
            return "ItemSkillIcon_" + GetSkillId();
        }
    }
}
