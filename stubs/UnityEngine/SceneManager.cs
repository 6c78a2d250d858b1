// Stands in for the Unity engine: UnityEngine.SceneManagement (scenes are not written; the host makes a scene's root objects).
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        internal string sceneName;

        public string name => sceneName;
    }

    public static class SceneManager
    {
        private static Scene active = new Scene { sceneName = "" };
        private static readonly List<AsyncOperation> waiting = new List<AsyncOperation>();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return active;
        }

        // Completes at the end of the current frame (at once when no frame is running).
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            EngineHost.AtEndOfFrame(() => Load(sceneName, mode));
        }

        // Completes at the end of the next frame, once allowSceneActivation is true.
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation { progressValue = 0.9f };
            int frame = Time.frameCount;
            waiting.Add(op);
            void Check()
            {
                if (!waiting.Contains(op))
                    return;
                if (Time.frameCount > frame && op.allowSceneActivation)
                {
                    waiting.Remove(op);
                    Load(sceneName, mode);
                    op.Finish();
                }
                else
                    EngineHost.endOfFrame.Add(Check);
            }
            EngineHost.endOfFrame.Add(Check);
            return op;
        }

        private static void Load(string sceneName, LoadSceneMode mode)
        {
            var scene = new Scene { sceneName = sceneName };
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in EngineHost.objects.Where(o => o.transform.parent == null && o.InScene && !o.keepOnLoad).ToArray())
                    EngineHost.Kill(go);
                active = scene;
            }
            sceneLoaded?.Invoke(scene, mode);
        }

        internal static void ResetScenes()
        {
            active = new Scene { sceneName = "" };
            waiting.Clear();
            sceneLoaded = null;
        }
    }
}
