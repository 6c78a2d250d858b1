/*
 * Switches the lobby record panel between its recent-games and score sub-tabs, updating the title
 * label and refreshing the shown tab's data. InitConnectObject must run before the tab is first
 * set, since the setter writes to the label it finds. Clicks go through OnClickRecord, which may
 * hand the score tab to a request instead of switching directly.
 */
using UnityEngine;

public class Lobby_Tab_Record : Lobby_Panel_Parent
{
	private static Lobby_Tab_Record instance;
	
	private PanelRecordTabType eTabRecordType;
	
	private UILabel lbPanelMainTitle;
	

	public static Lobby_Tab_Record Instance
	{
		get
		{
			return instance;
		}

		set
		{
			instance = value;
		}
	}
	
	public void InitConnectObject()
	{
		lbPanelMainTitle = this.transform.FindChild("Label_Record_Title").GetComponent<UILabel>();
	}
	
	public PanelRecordTabType Tab_Record_Type
	{
		get
		{
			return eTabRecordType;
		}
		
		set
		{
			eTabRecordType = value;
			
			// Each case shows one sub-tab, hides the other, highlights it by enum name, refreshes
			// its data and sets the title; NONE only stores the value.
			switch (eTabRecordType) {
			case PanelRecordTabType.RECENT:
				Lobby_Tab_Record_Recent.Instance.gameObject.SetActive (true);
				Lobby_Tab_Record_Score.Instance.gameObject.SetActive (false);
				this.gameObject.GetComponent<Lobby_Tab_Control> ().SelectTab (PanelRecordTabType.RECENT.ToString ());
				MonoBehaviourInstance<Lobby_UIData_Refresher>.Instance.RefreshUIDataInTabRecordRecent();
				lbPanelMainTitle.text = LocalizationDB.Dynamic("최근 게임");
				break;
			case PanelRecordTabType.SCORE:
				Lobby_Tab_Record_Recent.Instance.gameObject.SetActive (false);
				Lobby_Tab_Record_Score.Instance.gameObject.SetActive (true);
				this.gameObject.GetComponent<Lobby_Tab_Control> ().SelectTab (PanelRecordTabType.SCORE.ToString ());
				MonoBehaviourInstance<Lobby_UIData_Refresher>.Instance.RefreshUIDataInTabRecordScore();
				lbPanelMainTitle.text = LocalizationDB.Dynamic("내 지난 싸움을 확인하자");
				break;
			default:
				break;
			}
		}
	}
	
	private void OnClickRecord(GameObject _gameObj)
	{
		SoundManager.Instance.PlaySoundFX(SoundFXType.UI_SLIDE);
		switch(StringUtil.GetLastIndexString(_gameObj.name))
		{
		case "Close": MonoBehaviourInstance<LayerControl>.Instance.CloseLastPanel();break;
		case "RECENT":
			if(Tab_Record_Type != PanelRecordTabType.RECENT)
			{
				Tab_Record_Type = PanelRecordTabType.RECENT;
			}
			break;
		case "SCORE":
			if(Tab_Record_Type != PanelRecordTabType.SCORE)
			{
				// Switches at once while a league is being assigned or carnivorousTenPlay is below
				// 1, for example 0. With a count of 1 or more, the switch is left to
				// Lobby_Request_Manager and the tab is not set here.
				if (LobbyResult.isAssigningLeague || LobbyResult.carnivorousTenPlay < 1) {
					Tab_Record_Type = PanelRecordTabType.SCORE;
				}
				else {
					MonoBehaviourInstance<Lobby_Request_Manager>.Instance.GetScoreRecordAndShowPanel();
				}
			}
			break;
		default: break; 
		}
	}
	
	public enum PanelRecordTabType
	{
		NONE,
		RECENT,
		SCORE,
	}
}
