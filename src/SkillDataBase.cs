/*
 * Abstract base for skill data. It carries a Type tag and two log trigger sequences, and declares
 * the id, name, description, condition and icon accessors that subclasses supply.
 */
using BlackSurvival.Model;

public abstract class SkillDataBase {
    public enum Type {
        None,
        Character,
        Item,
    }

    public readonly Type type;
    public readonly BattleActionLogSequence logTrigger;
    public readonly BattleActionLogSequence logTriggerSpecial;

    public abstract string GetSkillId();
    public abstract string GetName();
    public abstract string GetDesc();
    public abstract string GetDescCondition();
    public abstract string GetIconSprite();

    /// <summary>
    /// Leaves type as None, its first member, and both triggers at their default values.
    /// </summary>
    public SkillDataBase () { }

    public SkillDataBase (Type type, BattleActionLogSequence logTrigger, BattleActionLogSequence logTriggerSpecial) {
        this.type = type;
        this.logTrigger = logTrigger;
        this.logTriggerSpecial = logTriggerSpecial;
    }
}
