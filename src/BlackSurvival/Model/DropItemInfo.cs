using System.Collections.Generic;

namespace BlackSurvival.Model
{
    /// <summary>
    /// A monster's fixed drops and the count of further random drops.
    /// </summary>
    public class DropItemInfo
    {
        public List<FieldItem> monsterDropItems;
        public int monsterRandomDropCount;

        public DropItemInfo(List<FieldItem> monsterDropItems, int monsterRandomDropCount)
        {
            this.monsterDropItems = monsterDropItems != null ? monsterDropItems : new List<FieldItem>();
            this.monsterRandomDropCount = monsterRandomDropCount;
        }
    }
}
