using UnityEngine;

/// <summary>
/// The item tree navigator; its list is opened and closed by its button.
/// </summary>
public class Ingame_TreeNavigator : MonoBehaviourInstance<Ingame_TreeNavigator>
{
    private GameObject list;

    protected override void _Awake()
    {
        list = transform.FindChild("List").gameObject;
        list.SetActive(false);
    }

    public bool IsListOpened()
    {
        return list.activeSelf;
    }

    public void OnClickList()
    {
        SoundManager.Instance.PlaySoundFX(SoundFXType.UI_BTN_WEAK);
        list.SetActive(!list.activeSelf);
    }
}
