/*
 * Pooled status icons. Init must run first to set the prefab and the grid. SetStatus reuses or
 * adds one icon per entry and hides the rest. Reset hides all the icons without destroying any.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The enemy panel's status icons (wounds...): one icon per status made from the prefab, laid out by the grid.
/// </summary>
public class EnemyStatusGrid : MonoBehaviour
{
    private GameObject prefab;
    private UIGrid grid;
    private readonly List<GameObject> icons = new List<GameObject>();

    public void Init(GameObject prefab)
    {
        this.prefab = prefab;
        grid = GetComponent<UIGrid>();
    }

    public void Reset()
    {
        foreach (GameObject icon in icons)
        {
            icon.SetActive(false);
        }
    }

    public void SetStatus(List<EnemyStatus> statusList)
    {
        for (int i = 0; i < statusList.Count; i++)
        {
            // The pool only grows, adding one icon at a time when the list outruns it.
            if (i == icons.Count)
            {
                icons.Add(NGUITools.AddChild(gameObject, prefab));
            }
            icons[i].SetActive(true);
            // The value is written with two digits, e.g. value 3 gives Ingame_Status_<type>_03.
            icons[i].GetComponent<UISprite>().spriteName = string.Format("Ingame_Status_{0}_{1:00}", statusList[i].statusType, statusList[i].value);
        }
        // Icons beyond the list stay pooled but hidden, e.g. 2 entries with 3 pooled icons hide
        // the third.
        for (int i = statusList.Count; i < icons.Count; i++)
        {
            icons[i].SetActive(false);
        }
        grid.Reposition();
    }
}
