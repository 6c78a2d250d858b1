// Stand-in for NGUI's TweenTransform: moves this transform's position and scale from one transform to another.
using UnityEngine;

public class TweenTransform : UITweener
{
    public Transform from;
    public Transform to;
    bool mCached;
    Vector3 mPos;
    Vector3 mScale;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        if (to == null) return;
        if (!mCached)
        {
            mCached = true;
            mPos = transform.position;
            mScale = transform.localScale;
        }
        Vector3 pos = from != null ? from.position : mPos;
        Vector3 scale = from != null ? from.localScale : mScale;
        transform.position = pos * (1f - factor) + to.position * factor;
        transform.localScale = scale * (1f - factor) + to.localScale * factor;
    }
}
