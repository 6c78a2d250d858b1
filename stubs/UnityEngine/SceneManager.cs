// Stands in for the Unity engine: UnityEngine.SceneManagement (scenes are not written; the host makes a scene's root objects).
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0
    }

    public struct Scene
    {
        internal string sceneName;

        public string name => sceneName;
    }

    public static class SceneManager
    {
        private static Scene active = new Scene { sceneName = "" };

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return active;
        }

        // Completes at the end of the current frame (at once when no frame is running).
        public static void LoadScene(string sceneName)
        {
            EngineHost.AtEndOfFrame(() => Load(sceneName));
        }

        // Completes at the end of the next frame, once allowSceneActivation is true.
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            int frame = Time.frameCount;
            void Check()
            {
                if (Time.frameCount > frame && op.allowSceneActivation)
                {
                    Load(sceneName);
                    op.done = true;
                }
                else
                    EngineHost.endOfFrame.Add(Check);
            }
            EngineHost.endOfFrame.Add(Check);
            return op;
        }

        private static void Load(string sceneName)
        {
            foreach (GameObject go in EngineHost.objects.Where(o => o.transform.parent == null && o.InScene && !o.keepOnLoad).ToArray())
                EngineHost.Kill(go);
            active = new Scene { sceneName = sceneName };
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }

        internal static void ResetScenes()
        {
            active = new Scene { sceneName = "" };
            sceneLoaded = null;
        }
    }
}
