/*
 * Character skill data keyed by an integer id and a Specialty value. Names and descriptions come
 * from a CharacterSpecialtyData that must be attached with SetCharacterSpecialtyData after
 * construction. Ids and icon names are built from the stored values.
 */
using BlackSurvival.Model;
using UnityEngine;

public class SpecialtyData : SkillDataBase {
    public readonly int id;
    public readonly string name;
    public readonly bool isNeededEnemyUpdate;

    public readonly Specialty specialty;
    public readonly SkillActivateType activateType;
    public readonly SkillEffectType skillEffectType;

    /// <summary>
    /// Null until SetCharacterSpecialtyData is called.
    /// </summary>
    CharacterSpecialtyData characterSpecialty;

    /// <summary>
    /// Passes Type.Character to the base, so every instance built here is tagged as a character
    /// skill.
    /// </summary>
    public SpecialtyData (int id, string name, Specialty specialty, SkillActivateType activateType, SkillEffectType skillEffectType, 
        BattleActionLogSequence logTrigger, BattleActionLogSequence logTriggerSpecial) 
        : base(Type.Character, logTrigger, logTriggerSpecial) {
        this.id = id;
        this.name = name;
        this.specialty = specialty;
        this.activateType = activateType;
        this.skillEffectType = skillEffectType;
    }

    /// <summary>
    /// Sets only name; type stays None and the other fields keep their defaults.
    /// </summary>
    public SpecialtyData () {
        this.name = "Stab";
    }

    /// <summary>
    /// GetName, GetDesc and GetTooltipName dereference this result, so calling them before the data
    /// is attached logs an error and then throws NullReferenceException.
    /// </summary>
    public CharacterSpecialtyData GetCharacterSpecialty () {
        if (characterSpecialty == null) {
            ArchLogger.Error("[SpecialtyData.GetCharacterSpecialty] Failed to find data: {0}", specialty);
            return null;
        }

        return characterSpecialty;
    }

    public void SetCharacterSpecialtyData (CharacterSpecialtyData data) {
        characterSpecialty = data;
    }

    public override string GetSkillId () {
        // Uses the numeric value of the specialty enum, not id.
        return ((int)specialty).ToString();
    }

    public override string GetName () {
        return GetCharacterSpecialty().GetName();
    }

    public string GetTooltipName () {
        return GetCharacterSpecialty().GetCaseByCaseName();
    }

    public override string GetDesc () {
        return GetCharacterSpecialty().GetDesc();
    }

    public override string GetDescCondition () {
        return LocalizationDB.IgnoreDynamic(string.Format("Character/Skill_Cooldown/{0}", id));
    }

    public override string GetIconSprite () {
        // Pads id to three digits, so 7 gives Ingame_Abil_Icon_Char_007.
        return string.Format("Ingame_Abil_Icon_Char_{0:000}", id);
    }
    
}
