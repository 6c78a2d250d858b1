/*
 * Tracks one item skill's remaining duration, cooldown and stacks on the client. The constructor
 * hooks a per-tick countdown onto the game progress. Server status copies overwrite the values and
 * raise activated or updated events. Deactivate must be called to unhook the countdown and raise
 * the deactivated event.
 */
using System;

using BlackSurvival.Logic.Simulation;
using BlackSurvival.Model;

public class ItemSkillContext
{
	public readonly ItemSkillData data;
	public float cooltime;
	public float duration;
	public int stackCount;
	public int maxStackCount;

	public ItemSkillContext(ItemSkillData data)
	{
		SingletonMonoBehaviour<IngameProgress>.Instance.UpdateObservers += Progress;
		this.data = data;
    }

    private void UpdateStatus(SkillStatus skillStatus) {
        SetStack(skillStatus.stackCount, skillStatus.maxStack);
        duration = skillStatus.remainDuration;
        cooltime = skillStatus.remainCooltime;
    }

    public void Activate(SkillStatus skillStatus)
	{
        UpdateStatus(skillStatus);
		Ingame.inst.eventManager.ItemSkillActivated(this);
	}

	public void Update(SkillStatus skillStatus) {
        UpdateStatus(skillStatus);
        Ingame.inst.eventManager.ItemSkillUpdated(this);
    }

	public void Deactivate()
	{
		SingletonMonoBehaviour<IngameProgress>.Instance.UpdateObservers -= Progress;
		Ingame.inst.eventManager.ItemSkillDeactivated(this);
	}

	private void SetStack(int stackCount, int maxStackCount) {
		this.stackCount = stackCount;
		this.maxStackCount = maxStackCount;
	}

	private void Progress (float tick)
	{
		// Both timers count down by tick and clamp at zero; duration 0.3 with tick 0.5 gives -0.2,
		// then 0.
		if (duration > 0)
		{
			duration -= tick;
			
			if (duration < 0)
				duration = 0;
		}

		if (cooltime > 0)
		{
			cooltime -= tick;

			if (cooltime < 0)
				cooltime = 0;
		}
	}

	public virtual string GetSkillName()
	{
		return this.data.GetName();
	}

	public virtual string GetSkillIcon()
	{
		return this.data.GetIconSprite();
	}
}
