/*
 * Item categories; ItemData.IsEquipable relies on the equipment kinds coming first.
 */
namespace BlackSurvival.Model
{
    public enum ItemType
    {
        WEAPON,
        HEAD_PROTECTOR,
        CHEST_PROTECTOR,
        ARM_PROTECTOR,
        LEG_PROTECTOR,
        TRINKET,
        HEALTH_FOOD,
        STAMINA_FOOD,
        TRAP
    }
}
