/*
 * Inventory of field items with a capacity. HaveItem returns true when any non-null entry holds
 * the given item code, and it skips null entries.
 */
using System.Collections.Generic;

namespace BlackSurvival.Model
{
    public class Inventory
    {
        public List<FieldItem> FieldItems = new List<FieldItem>();
        public int capacity;

        public bool HaveItem(int itemCode)
        {
            return FieldItems.Exists(x => x != null && x.item == itemCode);
        }
    }
}
