/*
 * Shows potential skills in two NGUI grids, one for locked skills and one for unlocked skills.
 * InitConnectObject must bind the grids first. RefeshTotalUIDataInThisPanel then fetches the
 * user's owned skills, stores them in LobbyResult and has MakeList rebuild every row.
 */
using UnityEngine;
using System.Collections.Generic;
using Valvador.Http;
using BlackSurvival.Model;

public class Lobby_Tab_Shop_Potential : MonoBehaviour
{
	private static Lobby_Tab_Shop_Potential instance;
	public static Lobby_Tab_Shop_Potential Instance { get { return instance; } set { instance = value; } }

	public GameObject prefab;
	public GameObject locked;
	public GameObject unlocked;
	private UIGrid lockedGrid;
	private UIGrid unlockedGrid;
	private UIScrollView scrollView;
	private UITable table;

	/// <summary>
	/// Rows keyed by skillId. MakeList fills this map, and later steps look rows up through it.
	/// </summary>
	private Dictionary<int, Lobby_Potential_Item> list;

	#region Setting
	/// <summary>
	/// Lobby.prefab 파일에 있는 변수들 연결 ( default scroll view )
	/// </summary>
	public void InitConnectObject()
	{
		scrollView = GameUtil.Bind<UIScrollView>(transform, "Scroll_Shop_Potential");
		table = GameUtil.Bind<UITable>(scrollView.transform, "Table");
		unlockedGrid = GameUtil.Bind<UIGrid>(table.transform, "Unlock/Grid");
		lockedGrid = GameUtil.Bind<UIGrid>(table.transform, "Lock/Grid");
		unlocked = unlockedGrid.transform.parent.gameObject;
		locked = lockedGrid.transform.parent.gameObject;
		list = new Dictionary<int, Lobby_Potential_Item>();
	}

	public void RefeshTotalUIDataInThisPanel()
	{
		Lobby_Request_Manager.inst.LoadingOn();
		HttpRequest req = UserApi.potentialSkillList(LobbyResult.user.userNum);
		RequestDelegate.request<UserApi.PotentialSkillListResult>(req, (err, res) =>
		{
			Lobby_Request_Manager.inst.LoadingOff();
			// On an error the request is only logged, and the rows already shown stay as they are.
			if (err != null)
			{
				ArchLogger.Error(err.message);
			}
			else
			{
				LobbyResult.userPotentialList = res.list;
				MakeList();
			}
		});
	}

	#region 리스트 생성
	private void MakeList()
	{
		Clear();
		List<ProductConfigPotentialSkill> list = GameDB.product.potentialSkill;
		for (int i = 0; i < list.Count; ++i)
		{
			Lobby_Potential_Item w = NGUITools.AddChild(lockedGrid.gameObject, prefab).GetComponent<Lobby_Potential_Item>();
			// Every configured skill first gets a row in the locked grid. Owned skills are then
			// looked up here by skillId, so each owned skill must also appear in the config list.
			this.list[list[i].skillId] = w;
			w.Init(list[i]);
		}
		for (int i = 0; i < LobbyResult.userPotentialList.Count; ++i)
		{
			this.list[LobbyResult.userPotentialList[i].skillId].Set(LobbyResult.userPotentialList[i]);
			// Moving an owned row under the unlocked grid is what makes the section counts below
			// reflect ownership.
			this.list[LobbyResult.userPotentialList[i].skillId].gameObject.transform.SetParent(unlockedGrid.transform);
		}

		if (LobbyResult.user.activatedPotentialSkillId != 0)
		{
			if (LobbyResult.userPotentialList.Exists(data => { return data.skillId == LobbyResult.user.activatedPotentialSkillId; }))
			{
				this.list[LobbyResult.user.activatedPotentialSkillId].Select();
			}
			else
			{
				SpecialtyData specialty = GameDB.specialty.Find((Specialty)LobbyResult.user.activatedPotentialSkillId);
				// If the activated skill is not owned, an expiry error is shown, and closing it
				// calls RequestChance on the row for skill 6001.
				PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), LocalizationDB.StringFormat("잠재력 {0}의 사용기간이 만료되었습니다", specialty.GetName()), () =>
				{
					this.list[6001].RequestChance(6001);
				});
			}
		}

		// Hides a section when its grid has no rows.
		if (lockedGrid.GetChildList().Count > 0)
		{
			locked.SetActive(true);
		}
		else
		{
			locked.SetActive(false);
		}

		if (unlockedGrid.GetChildList().Count > 0)
		{
			unlocked.SetActive(true);
		}
		else
		{
			unlocked.SetActive(false);
		}

		// The grids are repositioned before the table so the table lays out their new sizes.
		lockedGrid.Reposition();
		unlockedGrid.Reposition();
		table.Reposition();
		scrollView.ResetPosition();
	}
	#endregion

	#region map 안의 item 들 비워주기
	private void Clear()
	{
		NGUITools.DestroyChildren(unlockedGrid.transform);
		NGUITools.DestroyChildren(lockedGrid.transform);
	}
	#endregion
	#endregion
}
