using BlackSurvival.Model;
using UnityEngine;

/// <summary>
/// One stance choice of the stance panel: its five rates, a selected mark, and a click that asks for the stance.
/// </summary>
public class CharacterStanceButton : MonoBehaviour
{
    public CharacterStance stance;

    public void SetDesc(float offenceRate, float defenceRate, float findEnemyRate, float beFoundRate, float itemFindRate)
    {
        SetRate("Label_Offence", offenceRate);
        SetRate("Label_Defence", defenceRate);
        SetRate("Label_FindEnemy", findEnemyRate);
        SetRate("Label_BeFound", beFoundRate);
        SetRate("Label_ItemFind", itemFindRate);
    }

    public void Select()
    {
        transform.FindChild("Spr_Select").gameObject.SetActive(true);
    }

    public void Cancel()
    {
        transform.FindChild("Spr_Select").gameObject.SetActive(false);
    }

    public void OnClick()
    {
        SoundManager.Instance.PlaySoundFX(SoundFXType.UI_BTN_WEAK);
        Ingame_Panel<Ingame_Stance>.inst.OnClickChangeStance(stance);
    }

    private void SetRate(string path, float rate)
    {
        GameUtil.Bind<UILabel>(transform, path).text = string.Format("{0:+0;-0;0}%", rate);
    }
}
