// Stand-in for NGUI's NGUITools: child creation and removal, and finding the UI root.
using UnityEngine;

public static class NGUITools
{
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = (GameObject)Object.Instantiate(prefab);
        // Unlike NGUI, the child keeps the prefab's layer, not the parent's.
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        return go;
    }

    public static void DestroyChildren(Transform t)
    {
        while (t.childCount != 0)
        {
            Transform child = t.GetChild(0);
            child.SetParent(null);
            Object.Destroy(child.gameObject);
        }
    }

    public static GameObject GetRoot(GameObject go)
    {
        return go.transform.root.gameObject;
    }
}
