using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class EventEffect : Ingame_Panel<EventEffect>
{
	private const float INTERVAL_EVENT_WAIT_TIME = 0.3f;

	private Queue<EventEffectData> queEventEffect;

	private UIWidget anchor;

	private DateTime lastDequeTime;

	private EventEffectUI[] arrEventEffectForm;

	/// <summary>
	/// Starts at -1 so the first pick is slot 0.
	/// </summary>
	private int lastExcuteFormNumb = -1;										//자신이 마지막으로 실행한 이펙트 인덱스

	//초기화
	protected override void _Awake()
	{
		// MinValue makes IsPlayingEvent return false until the first notice is dequeued.
		lastDequeTime = DateTime.MinValue;

		SetOption(Options.Static);
		queEventEffect = new Queue<EventEffectData>();
		arrEventEffectForm = new EventEffectUI[3];
		for( int i = 0; i < arrEventEffectForm.Length; i++){
			arrEventEffectForm[i] = new EventEffectUI(transform.FindChild(string.Format("Anchor/EventStat_{0}", i)).gameObject, i);
		}
		
		anchor = GameUtil.Bind<UIWidget>(this.transform, "Anchor");
	}

	//워프나 동물인형 사용등, 큐에 등록된 이벤트가 있거나, 큐에서 사라진 후 3초 이내에는 true 반환해서 워프가 멈추게 함
	public bool IsPlayingEvent()
	{
		if(queEventEffect.Count > 0){ 
			return true; 
		}
		// Stays true for 3 s after the last dequeue even with an empty queue, so a teleport waits
		// until the last notice has had time to show.
		if(lastDequeTime + TimeSpan.FromSeconds(3f) > DateTime.Now){ 
			return true; 
		}
		return false;
	}

	//외부에서 이벤트 on
	public void AddNewEventEffect(EventEffectType effectType)
	{
		if(effectType == EventEffectType.NONE)
			return;
		
		queEventEffect.Enqueue(new EventEffectData(effectType, 0));
		
		// Only one repeating check may run; a second InvokeRepeating would double the dequeue
		// rate.
		if(!IsInvoking("CheckRemainQueueEventEffectAndExcute")){
			InvokeRepeating("CheckRemainQueueEventEffectAndExcute", 0f, INTERVAL_EVENT_WAIT_TIME);
		}
	}

    /// <summary>
    /// 외부에서 이벤트 on
    /// </summary>
    /// <param name="effectType">EventEffectType</param>
    /// <param name="_Type">Character Num</param>
    /// <param name="nickname">Nickname</param>
    /// <param name="damage">Skill Damage</param>
    /// <param name="skill">Skill Type</param>
	public void AddNewEventEffect(EventEffectType effectType, int _Type, string nickname, int damage, int skill = 0)
	{
		if( effectType == EventEffectType.NONE )
			return;
		
		queEventEffect.Enqueue(new EventEffectData(effectType, _Type, nickname, damage, skill));
		
		if(!IsInvoking("CheckRemainQueueEventEffectAndExcute")){
			InvokeRepeating("CheckRemainQueueEventEffectAndExcute", 0f, INTERVAL_EVENT_WAIT_TIME);
		}
	}

	/// <summary>
	/// 큐에 남아 있는 이벤트들을 순환하여서, 실행시킴, 이벤트가 끝났거나 어떠한 이유로 도중 중단되면 다음 이벤트 실행
	/// </summary>
	private void CheckRemainQueueEventEffectAndExcute()
	{
		// Runs every 0.3 s while notices are queued; at most one notice is dequeued per tick, so a
		// burst of five takes at least five ticks to start.
		if(queEventEffect.Count > 0){ 
			int nextExcuteNumb = GetNextEventExcuteNumb(lastExcuteFormNumb);

			//다음 추출된 인덱스에서 시작했고, 오브젝트가 비활성화 되어(이펙트 끝남) 있으면 실행
			if(arrEventEffectForm[nextExcuteNumb].GetEventEffectStep().IsEndExcute 
				&& !arrEventEffectForm[nextExcuteNumb].GetGameObject().activeSelf 
				&& queEventEffect.Count > 0)
			{
				lastDequeTime = DateTime.Now;
				EventEffectData eventIndex = queEventEffect.Dequeue();
				float slotMarginX =  -200f;
				// When the tree navigator list is open, notices shift right past half the anchor
				// width plus 10.
				if(MonoBehaviourInstance<Ingame_TreeNavigator>.inst != null && MonoBehaviourInstance<Ingame_TreeNavigator>.inst.IsListOpened()){
					slotMarginX = anchor.width / 2f + 10f;
				}
				
				arrEventEffectForm[nextExcuteNumb].SetActive(true);
				arrEventEffectForm[nextExcuteNumb].SetEventEffectTypeAndShowEffect(eventIndex, slotMarginX);
				lastExcuteFormNumb = nextExcuteNumb;
			}
		}
		else if(IsInvoking("CheckRemainQueueEventEffectAndExcute")){
			CancelInvoke("CheckRemainQueueEventEffectAndExcute");
		}
	}

	/// <summary>
	/// 큐에 남아 있는 이벤트 중, 제일 먼저 추가된 이벤트의 인덱스 계산
	/// </summary>
	/// <param name="lastExcuteFormNumb">마지막으로 실행했던 이벤트폼 인덱스</param>
	private int GetNextEventExcuteNumb(int lastExcuteFormNumb)
	{
		int nextExcuteNumb = lastExcuteFormNumb + 1;

		//마지막으로 실행한 EventForm 인덱스의 다음 인덱스 반환
		if(nextExcuteNumb > 2){ 
			nextExcuteNumb = 0;
		}

		//0번 index가 종료되어 있고, 0번 이벤트가 비활성화 되어 있으면 첫 Form으로 0 인덱스 반환
		if( arrEventEffectForm[0].GetEventEffectStep().IsEndExcute && !arrEventEffectForm[0].GetGameObject().activeSelf){ 
			nextExcuteNumb = 0; 
		}

		return nextExcuteNumb;
	}
}

public class EventEffectData
{
	private const int NONE = 0;
	private EventEffectType eventEffectType;			//실행할 이벤트 타입
	private int eventCharSkinType;							//실행할 이벤트 캐릭터 타입

	private string nickname;
	private int damage;
	private int skillCode;

	public EventEffectData(EventEffectType _Type, int _Char)
	{
		this.eventEffectType = _Type;
		this.eventCharSkinType = _Char;
		this.damage = 0;
		this.skillCode = 0;
	}

	public EventEffectData(EventEffectType _Type, int _Char, string nickname, int damage, int skillCode)
	{
		this.eventEffectType = _Type;
		this.eventCharSkinType = _Char;
		this.nickname = nickname;
		this.damage = damage;
		this.skillCode = skillCode;
	}

	public EventEffectType GetEventType()
	{ 
		return eventEffectType; 
	}

	public string GetNickName()
	{
		return nickname;
	}

	public int GetCharNum()
	{
		return eventCharSkinType;
	}

	public string GetSkillName()
	{
		// A skill code of 0 means no skill and yields an empty name.
		if(skillCode == NONE)
			return string.Empty;

		return GameDB.specialty.GetName((BlackSurvival.Model.Specialty)skillCode);
	}

	public string GetDamage()
	{
		// Zero or negative damage yields an empty string, so nothing is shown.
		if(damage <= NONE)
			return string.Empty;

		return string.Format("[b]{0}[/b]", damage);
	}
}
