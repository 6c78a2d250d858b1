// Stand-in for DOTween's Tweener: the tween type the DO* shortcuts return.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public sealed class Tweener : Tween
    {
        internal Tweener(Component target, float duration, Func<Action<float>> startup) : base(target, duration, startup)
        {
        }
    }
}
