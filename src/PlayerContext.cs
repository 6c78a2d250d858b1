/*
 * Holds the local player's match state (field character, bag, equipment, character and item
 * skills, wounds, kill count) and passes each change to the matching IngameEventManager callbacks,
 * each raised only when a handler is attached. SetFieldCharacter reports health and stamina as
 * differences from the previous character. SetSkills rebuilds the character skills, which
 * UpdateSkillStatus then updates; item skill statuses go to a separate list whose contexts are
 * created, updated or removed by the server's activated flag. Most getters read through
 * fieldCharacter, so SetFieldCharacter must have run first.
 */
using System;
using System.Collections.Generic;
using BlackSurvival.Logic.Simulation;
using BlackSurvival.Model;

/// <summary>
/// The player's side of the match: the character, its bag, equipment and skills. Each change of state raises the
/// match's events so the HUD follows it.
/// </summary>
public class PlayerContext
{
    public FieldCharacter fieldCharacter;
    public Inventory inventory = new Inventory();
    public Equipments equipments = new Equipments();
    public readonly List<CharacterSkillContext> characterSkillContextList = new List<CharacterSkillContext>();
    private readonly List<ItemSkillContext> itemSkillContextList = new List<ItemSkillContext>();
    /// <summary>
    /// Each wound type is held at most once, since AddWound skips duplicates.
    /// </summary>
    public readonly List<WoundType> woundedTypes = new List<WoundType>();
    public int totalKill;

    /// <summary>
    /// Read on each use, so events go to the current Ingame's manager.
    /// </summary>
    private IngameEventManager events
    {
        get { return Ingame.inst.eventManager; }
    }

    public FieldCharacter.CharacterAbility ability
    {
        get { return fieldCharacter.characterAbility; }
    }

    public int SkinType
    {
        get { return fieldCharacter.activeCharacterSkinType; }
    }

    /// <summary>
    /// The weapon type the character is most familiar with, BLADE to THROW (BLADE_STAB is not a familiarity of its own).
    /// </summary>
    public WeaponType topFamiliarityType
    {
        get
        {
            // Starts from BLADE and scans the types from BOW up to THROW in enum order, replacing
            // the best only on a strictly larger familiarity, so a tie keeps the type met first:
            // BLADE 30 and BOW 30 gives BLADE.
            WeaponType top = WeaponType.BLADE;
            for (WeaponType weaponType = WeaponType.BOW; weaponType <= WeaponType.THROW; weaponType++)
            {
                if (GetFamiliarity(weaponType) > GetFamiliarity(top))
                {
                    top = weaponType;
                }
            }
            return top;
        }
    }

    public float GetHealth()
    {
        return ability.health;
    }

    public float GetMaxHealth()
    {
        return ability.maxHealth;
    }

    public float GetStamina()
    {
        return ability.stamina;
    }

    public float GetMaxStamina()
    {
        return ability.maxStamina;
    }

    public float GetFamiliarity(WeaponType weaponType)
    {
        return fieldCharacter.GetFamiliarity(weaponType);
    }

    /// <summary>
    /// The weapon type the character fights with: the equipped weapon's (a blade-or-stab weapon counts as whichever the
    /// character knows better), bare hands without one.
    /// </summary>
    public WeaponType GetEquipFamiliarity()
    {
        FieldItem weapon = GetEquipedFieldItem(ItemType.WEAPON);
        if (weapon == null)
        {
            return WeaponType.PUNCH;
        }
        WeaponType weaponType = weapon.ItemData.weaponType;
        if (weaponType == WeaponType.BLADE_STAB)
        {
            // Ties go to BLADE: BLADE 20 and STAB 20 gives BLADE, while BLADE 20 and STAB 25 gives
            // STAB.
            return GetFamiliarity(WeaponType.BLADE) >= GetFamiliarity(WeaponType.STAB) ? WeaponType.BLADE : WeaponType.STAB;
        }
        return weaponType;
    }

    public FieldItem GetEquipedFieldItem(ItemType itemType)
    {
        // Returns the first equipped item whose data has that item type, or null when none has.
        return equipments.GetAllItems().Find(x => x.ItemData.itemType == itemType);
    }

    public int GetTotalKill()
    {
        return totalKill;
    }

    public void FindSkillContext(Specialty specialty, Action<CharacterSkillContext> callback)
    {
        CharacterSkillContext context = characterSkillContextList.Find(x => x.characterSpecialtyData.specialty == specialty);
        // A specialty the character has no context for calls nothing.
        if (context != null)
        {
            callback(context);
        }
    }

    public void UpdateCharacterHealth(float health, float maxHealth)
    {
        // The difference is taken before health is overwritten: going from 80 to 65 passes -15 to
        // the handlers.
        float delta = health - ability.health;
        ability.health = health;
        ability.maxHealth = maxHealth;
        if (events.OnUpdateCharacterHealth != null)
        {
            events.OnUpdateCharacterHealth(delta, health, maxHealth);
        }
    }

    public void RemoveEquipment(ItemType itemType)
    {
        switch (itemType)
        {
            case ItemType.WEAPON: equipments.weapon = null; break;
            case ItemType.HEAD_PROTECTOR: equipments.head = null; break;
            case ItemType.CHEST_PROTECTOR: equipments.chest = null; break;
            case ItemType.ARM_PROTECTOR: equipments.arm = null; break;
            case ItemType.LEG_PROTECTOR: equipments.leg = null; break;
            case ItemType.TRINKET: equipments.trinket = null; break;
        }
        // Passing the same object back through SetEquipments is what raises the equipment and
        // battle events; an item type outside the six cases empties no slot but still raises them.
        SetEquipments(equipments);
    }

    public void AddWound(WoundType woundType)
    {
        if (!woundedTypes.Contains(woundType))
        {
            woundedTypes.Add(woundType);
        }
    }

    public void SetFieldCharacter(FieldCharacter character)
    {
        // Old values are read before the swap so the events can carry differences; with no
        // previous character they count from 0, so a first call with health 100 reports +100.
        float health = fieldCharacter != null ? ability.health : 0f;
        float stamina = fieldCharacter != null ? ability.stamina : 0f;
        fieldCharacter = character;

        if (events.OnUpdateCharacterHealth != null)
        {
            events.OnUpdateCharacterHealth(ability.health - health, ability.health, ability.maxHealth);
        }
        if (events.OnUpdateCharacterStamina != null)
        {
            events.OnUpdateCharacterStamina(ability.stamina - stamina, ability.stamina, ability.maxStamina);
        }
        if (events.OnUpdateCharacterLevel != null)
        {
            events.OnUpdateCharacterLevel(ability.level);
        }
        if (events.OnUpdateCharacterExp != null)
        {
            events.OnUpdateCharacterExp(ability.exp);
        }
        if (events.OnUpdateCharacterStance != null)
        {
            events.OnUpdateCharacterStance(character.characterStance);
        }
        if (events.OnUpdateBattleAbility != null)
        {
            events.OnUpdateBattleAbility(character.CharacterOffence, character.CharacterDefence);
        }
        // Computed after the swap, so it uses the new character's familiarity with the equipped
        // weapon; the value is cut to an int for the event.
        WeaponType weaponType = GetEquipFamiliarity();
        if (events.OnUpdateEquipFamiliarity != null)
        {
            events.OnUpdateEquipFamiliarity(weaponType, (int)GetFamiliarity(weaponType));
        }
    }

    public void SetInventory(Inventory inventory)
    {
        this.inventory = inventory;
        if (events.OnUpdateInventory != null)
        {
            events.OnUpdateInventory(inventory);
        }
    }

    public void SetEquipments(Equipments equipments)
    {
        this.equipments = equipments;
        if (events.OnEquipmentsUpdated != null)
        {
            events.OnEquipmentsUpdated(equipments);
        }
        if (events.OnUpdateBattle != null)
        {
            events.OnUpdateBattle();
        }
    }

    /// <summary>
    /// The character's skills, each ready until the server says otherwise.
    /// </summary>
    public void SetSkills(List<Specialty> specialties)
    {
        // Clearing first makes this a full replacement: a specialty missing from the new list
        // loses its context, and its later status updates find nothing.
        characterSkillContextList.Clear();
        foreach (Specialty specialty in specialties)
        {
            characterSkillContextList.Add(new CharacterSkillContext(GameDB.specialty.Find(specialty).GetCharacterSpecialty()));
        }
    }

    public void UpdateSkillStatus(SkillStatus skillStatus)
    {
        // A status naming any item specialty goes to the item skill list and never touches the
        // character skills.
        if (skillStatus.itemSpecialty != ItemSpecialty.NONE)
        {
            UpdateItemSkillStatus(skillStatus);
            return;
        }
        FindSkillContext(skillStatus.specialty, context =>
        {
            context.cooltime = skillStatus.remainCooltime;
            // A remaining cooltime above zero means Cooldown, zero or less means Ready: 2.5 gives
            // Cooldown, 0 gives Ready.
            context.status = context.cooltime > 0f ? CharacterSkillContext.Status.Cooldown : CharacterSkillContext.Status.Ready;
            if (events.OnUpdateSkillStatus != null)
            {
                events.OnUpdateSkillStatus(context.characterSpecialtyData, context.status);
            }
        });
    }

    private void UpdateItemSkillStatus(SkillStatus skillStatus)
    {
        ItemSkillContext context = itemSkillContextList.Find(x => x.data.itemSpecialty == skillStatus.itemSpecialty);
        // An inactive status removes and deactivates an existing context and is ignored when there
        // is none; an active one updates the existing context or creates, stores and activates a
        // new one.
        if (!skillStatus.isActivated)
        {
            if (context != null)
            {
                itemSkillContextList.Remove(context);
                context.Deactivate();
            }
        }
        else if (context != null)
        {
            context.Update(skillStatus);
        }
        else
        {
            context = new ItemSkillContext(new ItemSkillData(skillStatus.itemSpecialty));
            itemSkillContextList.Add(context);
            context.Activate(skillStatus);
        }
    }
}
