// Stand-in for NGUI's SpringPanel: springs the panel's local position toward target over frames, then switches off.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
    public Vector3 target = Vector3.zero;
    public float strength = 10f;

    void Update()
    {
        float f = 1f - (float)System.Math.Pow(1f - 0.001f * strength, System.Math.Round(System.Math.Min(Time.deltaTime, 1f) * 1000f));
        Vector3 pos = transform.localPosition;
        Vector3 next = pos + (target - pos) * f;
        if (System.Math.Abs(next.x - target.x) + System.Math.Abs(next.y - target.y) + System.Math.Abs(next.z - target.z) < 0.01f)
        {
            transform.localPosition = target;
            enabled = false;
            return;
        }
        transform.localPosition = next;
    }
}
