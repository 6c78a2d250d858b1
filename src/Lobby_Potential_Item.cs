using UnityEngine;
using Valvador.Http;
using BlackSurvival.Model;

/// <summary>
/// One potential skill of the shop: locked until Set with the user's owned skill, marked when it is
/// the active one.
/// </summary>
public class Lobby_Potential_Item : MonoBehaviour
{
    public void Init(ProductConfigPotentialSkill product)
    {
        SetLabel("Label_Name", GameDB.specialty.Find((Specialty)product.skillId).GetName());
        SetLabel("Label_Price", product.originalPrice.ToString());
        SetLabel("Label_Remain", string.Empty);
        transform.FindChild("Sprite_Select").gameObject.SetActive(false);
    }

    public void Set(UserPotentialSkill skill)
    {
        SetLabel("Label_Price", string.Empty);
        SetLabel("Label_Remain", Lobby_Data_Checker.Instance.GetBoosterItemRemainTime(skill.expireTime));
    }

    public void Select()
    {
        foreach (Lobby_Potential_Item item in transform.parent.GetComponentsInChildren<Lobby_Potential_Item>(true))
            item.transform.FindChild("Sprite_Select").gameObject.SetActive(item == this);
    }

    /// <summary>
    /// Asks the server to give the user skillId and make it the active one, then rebuilds the shop list.
    /// </summary>
    public void RequestChance(int skillId)
    {
        HttpRequest req = HttpRequestFactory.Put(ApiConstants.Url("/users/{0}/potentialSkills/{1}", LobbyResult.user.userNum, skillId));
        Lobby_Request_Manager.inst.Request<UserApi.ModifyResult>(req, res =>
        {
            LobbyResult.SetUser(res.user);
            Lobby_Tab_Shop_Potential.Instance.RefeshTotalUIDataInThisPanel();
        });
    }

    private void SetLabel(string path, string text)
    {
        transform.FindChild(path).GetComponent<UILabel>().text = text;
    }
}
