// Stand-in for NGUI's UITable: stacks its active children one under another by their widget heights.
using UnityEngine;

public class UITable : MonoBehaviour
{
    public Vector2 padding = Vector2.zero;

    public void Reposition()
    {
        float y = 0f;
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform t = transform.GetChild(i);
            if (!t.gameObject.activeSelf) continue;
            t.localPosition = new Vector3(padding.x, y - padding.y, t.localPosition.z);
            UIWidget w = t.GetComponent<UIWidget>();
            y -= (w != null ? w.height : 0) + padding.y * 2f;
        }
    }
}
