// Stand-in for DOTween's hidden DOTweenComponent: the object whose Update advances every running tween.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenComponent : MonoBehaviour
    {
        static DOTweenComponent instance;
        static readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween tween)
        {
            if (instance == null)
            {
                tweens.Clear();
                GameObject go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                instance = go.AddComponent<DOTweenComponent>();
            }
            tweens.Add(tween);
        }

        internal static int Kill(Component target, bool complete)
        {
            int count = 0;
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.killed || tween.target != target) continue;
                if (complete) tween.Complete();
                tween.killed = true;
                count++;
            }
            tweens.RemoveAll(t => t.killed);
            return count;
        }

        void Update()
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (!tween.killed) tween.Advance(Time.deltaTime);
            }
            tweens.RemoveAll(t => t.killed);
        }
    }
}
