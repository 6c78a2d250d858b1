namespace BlackSurvival.Model
{
    /// <summary>
    /// An item instance on the field: item is the item code, fieldItemCode its unique id.
    /// </summary>
    public class FieldItem
    {
        public int item;
        public int quantity;
        public string fieldItemCode;
        public bool weaponAlmostBroken;

        public ItemData ItemData
        {
            get { return GameDB.item.Find(item); }
        }

        public string GetFieldCompleteName()
        {
            return ItemData.GetItemName();
        }

        /// <summary>
        /// The count of a stackable item, else the offence of a weapon or the defence of a protector.
        /// </summary>
        public string GetFieldCompletePoint()
        {
            ItemData data = ItemData;
            if (data.IsStackableItem())
            {
                return quantity.ToString();
            }
            return (data.itemType == ItemType.WEAPON ? data.baseOffence : data.baseDefence).ToString();
        }
    }
}
