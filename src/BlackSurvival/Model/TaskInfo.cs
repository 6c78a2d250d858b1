/*
 * Practice task data from JSON: task number, rewards, rank points and cleared count.
 */
using BlackSurvival.Model;
using Newtonsoft.Json;

namespace BlackSurvival.Model
{
	public class TaskInfo
	{
		/// <summary>
		/// Builds the localization key from taskNum; for example, 10101 gives
		/// "Game_Practice/10101/Title". GetDesc and GetGoal use the same pattern with Desc and
		/// Goal.
		/// </summary>
		public string GetTitle()
		{
			return LocalizationDB.Dynamic(string.Format("Game_Practice/{0}/Title", this.taskNum.ToString()));
		}

		public string GetDesc()
		{
			return LocalizationDB.Dynamic(string.Format("Game_Practice/{0}/Desc", this.taskNum.ToString()));
		}

		public string GetGoal()
		{
			return LocalizationDB.Dynamic(string.Format("Game_Practice/{0}/Goal", this.taskNum.ToString()));
		}

		[JsonProperty("tsn")]
		public int taskNum;

		[JsonProperty("gld")]
		public int gold;

		[JsonProperty("gem")]
		public int gem;

		[JsonProperty("obx")]
		public int offensiveSupplyBox;

		[JsonProperty("dbx")]
		public int deffensiveSupplyBox;

		[JsonProperty("ibx")]
		public int iceBox;

		[JsonProperty("lbx")]
		public int lightSupplyBox;

		[JsonProperty("rpt")]
		public int rankPoint;

		[JsonProperty("cct")]
		public int clearedCount;
	}
}
