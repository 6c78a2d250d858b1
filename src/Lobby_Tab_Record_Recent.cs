/*
 * Asks the server for the user's battle records on each refresh and, when the answer arrives,
 * rebuilds the recent-record grid: old rows are destroyed, one row prefab is added per record with
 * its rank and kill labels, and the grid is repositioned.
 */
using System.Collections.Generic;
using UnityEngine;
using Valvador.Http;
using BlackSurvival.Model;

/// <summary>
/// The user's recent games, one row per record, asked from the server on each refresh.
/// </summary>
public class Lobby_Tab_Record_Recent : MonoBehaviour
{
    public static Lobby_Tab_Record_Recent Instance { get; set; }

    public void RefeshTotalUIDataInThisPanel()
    {
        HttpRequest req = HttpRequestFactory.Get(ApiConstants.Url("/users/{0}/battleRecords", LobbyResult.user.userNum));
        Lobby_Request_Manager.inst.Request<RecentRecordResult>(req, res =>
        {
            UIGrid grid = transform.FindChild("Scroll_Record_Recent/Grid").GetComponent<UIGrid>();
            // Destroying the old rows first keeps a second refresh from stacking a new list on top
            // of the previous one.
            NGUITools.DestroyChildren(grid.transform);
            GameObject prefab = Resources.Load<GameObject>("Prefabs/Lobby_Record_Recent_Row");
            foreach (BattleRecord record in res.battleRecords)
            {
                Transform row = NGUITools.AddChild(grid.gameObject, prefab).transform;
                row.FindChild("Label_Rank").GetComponent<UILabel>().text = LocalizationDB.StringFormat("{0}위", record.rank);
                row.FindChild("Label_Kill").GetComponent<UILabel>().text = LocalizationDB.StringFormat("{0}킬", record.killCount);
            }
            grid.Reposition();
        });
    }

    public class RecentRecordResult
    {
        public List<BattleRecord> battleRecords;
    }
}
