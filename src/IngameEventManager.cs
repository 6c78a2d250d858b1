/*
 * Holds one public delegate field per match event, so any code can combine or invoke them
 * directly. Six of the events also have a raising method that checks for null first, so an event
 * with no listeners is skipped. The manager lives as long as its GameContext, so a listener that
 * is destroyed earlier unsubscribes with -=, as Ingame_MiniMap does in _OnDestroy.
 */
using System;
using BlackSurvival.Model;

/// <summary>
/// The match's events: the socket and the player raise them, the HUD and panels listen.
/// </summary>
public class IngameEventManager
{
    /// <summary>
    /// Activation passes the whole effect, while deactivation passes only its type.
    /// </summary>
    public Action<StatusEffect> OnStatusEffectActivated;
    public Action<StatusEffectType> OnStatusEffectDeactivated;
    public Action<FieldStatusNoti> OnFieldStatusActivated;
    public Action<FieldStatusNoti> OnFieldStatusDeactivated;
    public Action<Equipments> OnEquipmentsUpdated;
    public Action<Inventory> OnUpdateInventory;
    public Action<float, float, float> OnUpdateCharacterHealth;
    public Action<float, float, float> OnUpdateCharacterStamina;
    public Action<int> OnUpdateCharacterLevel;
    public Action<float> OnUpdateCharacterExp;
    public Action<CharacterStance> OnUpdateCharacterStance;
    public Action<float, float> OnUpdateBattleAbility;
    public Action<CharacterSpecialtyData, CharacterSkillContext.Status> OnUpdateSkillStatus;
    public Action<CharacterSpecialtyData, string, string> OnChangeSkillButton;
    public Action<ItemData> OnUseItem;
    public Action OnUpdateBattle;
    public Action<WeaponType, int> OnUpdateEquipFamiliarity;
    /// <summary>
    /// Start and end carry the same mode and enemy info types, so a listener can pair a start with
    /// its end.
    /// </summary>
    public Action<BattleMode, BattleUserInfo> OnStartBattle;
    public Action<BattleMode, BattleUserInfo> OnEndBattle;
    public Action<ItemSkillContext> OnItemSkillActivated;
    public Action<ItemSkillContext> OnItemSkillUpdated;
    public Action<ItemSkillContext> OnItemSkillDeactivated;
    public Action OnUpdateField;

    /// <summary>
    /// With no subscriber nothing happens. With several, each runs in subscription order, and an
    /// exception in one stops the rest.
    /// </summary>
    public void StartBattle(BattleMode battleMode, BattleUserInfo enemyInfo)
    {
        if (OnStartBattle != null)
        {
            OnStartBattle(battleMode, enemyInfo);
        }
    }

    public void EndBattle(BattleMode battleMode, BattleUserInfo enemyInfo)
    {
        if (OnEndBattle != null)
        {
            OnEndBattle(battleMode, enemyInfo);
        }
    }

    public void ItemSkillActivated(ItemSkillContext context)
    {
        if (OnItemSkillActivated != null)
        {
            OnItemSkillActivated(context);
        }
    }

    public void ItemSkillUpdated(ItemSkillContext context)
    {
        if (OnItemSkillUpdated != null)
        {
            OnItemSkillUpdated(context);
        }
    }

    public void ItemSkillDeactivated(ItemSkillContext context)
    {
        if (OnItemSkillDeactivated != null)
        {
            OnItemSkillDeactivated(context);
        }
    }

    /// <summary>
    /// Ingame_MiniMap subscribes to this event to redraw its area names and counts.
    /// </summary>
    public void UpdateField()
    {
        if (OnUpdateField != null)
        {
            OnUpdateField();
        }
    }
}
