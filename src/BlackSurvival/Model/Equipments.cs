using System.Collections.Generic;

namespace BlackSurvival.Model
{
    /// <summary>
    /// The six equipment slots; an empty slot is null.
    /// </summary>
    public class Equipments
    {
        public FieldItem weapon;
        public FieldItem head;
        public FieldItem chest;
        public FieldItem arm;
        public FieldItem leg;
        public FieldItem trinket;

        /// <summary>
        /// The equipped items in slot order: weapon, head, chest, arm, leg, trinket.
        /// </summary>
        public List<FieldItem> GetAllItems()
        {
            var items = new List<FieldItem>();
            foreach (var item in new[] { weapon, head, chest, arm, leg, trinket })
            {
                if (item != null)
                {
                    items.Add(item);
                }
            }
            return items;
        }

        public bool HaveItem(int itemCode)
        {
            return GetAllItems().Exists(x => x.item == itemCode);
        }
    }
}
