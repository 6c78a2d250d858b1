// Stand-in for DOTween's hidden DOTweenComponent: the object whose Update advances every running tween.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenComponent : MonoBehaviour
    {
        static DOTweenComponent instance;
        static readonly List<Tweener> tweens = new List<Tweener>();

        internal static void Add(Tweener tween)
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

        internal static void Kill(Component target)
        {
            foreach (Tweener tween in tweens)
            {
                if (tween.target == target) tween.killed = true;
            }
        }

        void Update()
        {
            foreach (Tweener tween in tweens.ToArray())
            {
                if (!tween.killed) tween.Advance(Time.deltaTime);
            }
            tweens.RemoveAll(t => t.killed);
        }
    }
}
