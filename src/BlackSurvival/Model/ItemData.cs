/*
 * Row of the item table with queries over it: the item's kind, its crafting materials, its
 * localised and grade-coloured name, and its icon loaded from resources.
 */
using UnityEngine;

namespace BlackSurvival.Model
{
    /// <summary>
    /// One row of the item table; name is the localisation key (the Korean source text).
    /// </summary>
    public class ItemData
    {
        public int code;
        public string name;
        public ItemType itemType;
        public WeaponType weaponType;
        public ItemGrade itemGrade;
        public RadarGrade radarGrade;
        public int baseOffence;
        public int baseDefence;
        public int material1;
        public int material2;

        public bool IsStackableItem()
        {
            // Only foods and traps stack, so no equipment kind does.
            return itemType == ItemType.HEALTH_FOOD || itemType == ItemType.STAMINA_FOOD || itemType == ItemType.TRAP;
        }

        public bool IsEquipable()
        {
            // Relies on the enum order: WEAPON through TRINKET are the first six values, so
            // HEALTH_FOOD and every later kind are not equipable.
            return itemType <= ItemType.TRINKET;
        }

        /// <summary>
        /// Items crafted from two materials.
        /// </summary>
        public bool IsHighRankItem()
        {
            // A zero code means no material, so an item with only one material is not counted.
            return material1 != 0 && material2 != 0;
        }

        public int GetMaterial1()
        {
            return material1;
        }

        public int GetMaterial2()
        {
            return material2;
        }

        public string GetItemName()
        {
            return LocalizationDB.Dynamic(name);
        }

        public string GetDicItemColorName()
        {
            // Uses NGUI colour markup, e.g. a COMMON item gives "[FFFFFF]name[-]".
            return string.Format("[{0}]{1}[-]", itemGrade.GetColorCode(), GetItemName());
        }

        public Texture2D GetIconTexture()
        {
            // The path ends in the code, e.g. code 101 loads Textures/Item/101.
            return Resources.Load<Texture2D>("Textures/Item/" + code);
        }
    }
}
