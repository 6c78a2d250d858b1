/*
 * Immutable scenario descriptor whose clear state is kept in the shared LobbyResult.taskSummaries
 * list, matched by id parsed as an int. IsClearedScenario reads that flag and SetClear writes it.
 * When the lookup throws, SetClear reloads the list from the server with ScenarioApi.GetTaskList,
 * replaces the shared list and marks the entry again. Clearing id "10101" also sends a TutorialEnd
 * new-user event.
 */
using System;

namespace BlackSurvival.Model
{
	public class ScenarioInfo
	{
		public readonly string id;

		public readonly string sceneName;

		public readonly string goal;

		public readonly string desc;

		public readonly string data;

		public ScenarioInfo(string id, string sceneName, string goal, string desc, string data)
		{
			this.id = id;
			this.sceneName = sceneName;
			this.goal = goal;
			this.desc = desc;
			this.data = data;
		}

		public bool IsClearedScenario()
		{
			try
			{
				// If no summary matches, Find returns null and reading cleared throws; a
				// non-numeric id makes Convert.ToInt32 throw. Both cases land in the catch.
				return LobbyResult.taskSummaries.Find((TaskSummary x) => x.taskNum == Convert.ToInt32(this.id)).cleared;
			}
			catch
			{
				// Logs every known taskNum, then falls through so a failed lookup reports false.
				for (int i = 0; i < LobbyResult.taskSummaries.Count; i++)
				{
					ArchLogger.Error("리스트 : {0}" + LobbyResult.taskSummaries[i].taskNum);
				}
			}
			return false;
		}

		public void SetClear()
		{
			try
			{
				// Sets the flag on the shared summary object, so later IsClearedScenario calls see
				// it without another request.
				LobbyResult.taskSummaries.Find((TaskSummary x) => x.taskNum == Convert.ToInt32(this.id)).cleared = true;
				if (this.id == "10101")
				{
					Singleton<EventLogger>.inst.NewUserEvent(EventLogger.NewUserEventType.TutorialEnd);
				}
			}
			catch
			{
				// Recovery path: fetches the task list, replaces LobbyResult.taskSummaries with
				// it, then retries the same lookup.
				RequestDelegate.request<ScenarioApi.TaskResult>(ScenarioApi.GetTaskList(), delegate(RequestDelegateError err, ScenarioApi.TaskResult res)
				{
					// On a request error, a one-button popup is shown and the shared list stays
					// unchanged.
					if (err != null)
					{
						PopUpControl.inst.CustomSimplePopup(ButtonCountType.ONE, "[ERROR]" + err.errorType, LocalizationDB.Dynamic("서버 요청이 실패했습니다.\\n네트워크 상태를 점검해주세요."), "확인", "취소", null, null);
						return;
					}
					LobbyResult.taskSummaries = res.tasks;
					LobbyResult.taskSummaries.Find((TaskSummary x) => x.taskNum == Convert.ToInt32(this.id)).cleared = true;
					if (this.id == "10101")
					{
						Singleton<EventLogger>.inst.NewUserEvent(EventLogger.NewUserEventType.TutorialEnd);
					}
				});
			}
		}
	}
}
