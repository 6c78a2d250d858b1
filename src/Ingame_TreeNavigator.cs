using UnityEngine;

/// <summary>
/// The item tree navigator; while its list is open the event banners move aside.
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
}
