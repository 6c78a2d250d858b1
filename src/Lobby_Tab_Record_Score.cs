using UnityEngine;

/// <summary>
/// The user's league score; ranking is filled by Lobby_Request_Manager.GetScoreRecordAndShowPanel
/// and stays null while no record was asked for (league being assigned).
/// </summary>
public class Lobby_Tab_Record_Score : MonoBehaviour
{
    public static Lobby_Tab_Record_Score Instance { get; set; }

    public Ranking ranking;

    public void RefeshTotalUIDataInThisPanel()
    {
        string noRecord = LocalizationDB.Dynamic("기록 없음");
        SetLabel("Label_Rank", ranking == null ? noRecord : LocalizationDB.StringFormat("{0}위", ranking.rank));
        SetLabel("Label_RankPoint", ranking == null ? noRecord : ranking.rankPoint.ToString());
        SetLabel("Label_Kill", ranking == null || ranking.battleRecord == null ? noRecord : LocalizationDB.StringFormat("{0}킬", ranking.battleRecord.killCount));
    }

    private void SetLabel(string path, string text)
    {
        transform.FindChild(path).GetComponent<UILabel>().text = text;
    }
}
