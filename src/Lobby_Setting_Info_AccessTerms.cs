using UnityEngine;

/// <summary>
/// The long terms texts are switched on only after the panel's show animation and off before it closes.
/// </summary>
public class Lobby_Setting_Info_AccessTerms : MonoBehaviour
{
    public static Lobby_Setting_Info_AccessTerms Instance { get; set; }

    public void SetActiveOn_AccessTerms_Desc()
    {
        Transform desc = transform.FindChild("Obj_AccessTerms_Desc");
        desc.FindChild("Label_Terms_Desc").GetComponent<UILabel>().text = LocalizationControl.GetTextData(eTextPath_01.Lobby_LUI, eTextPath_02.Setting_Info, "Terms_Desc");
        desc.FindChild("Label_Personal_Desc").GetComponent<UILabel>().text = LocalizationControl.GetTextData(eTextPath_01.Lobby_LUI, eTextPath_02.Setting_Info, "Personal_Desc");
        desc.gameObject.SetActive(true);
    }

    public void SetActiveFalse_AccessTerms_Desc()
    {
        transform.FindChild("Obj_AccessTerms_Desc").gameObject.SetActive(false);
    }
}
