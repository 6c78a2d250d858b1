// Stands in for the Unity engine: Resources, reading real files from src/Resources and giving blank placeholders for the rest.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        private static string folder;

        // src/Resources, found by walking up from the program's folder.
        private static string Folder
        {
            get
            {
                for (var d = new DirectoryInfo(AppContext.BaseDirectory); folder == null && d != null; d = d.Parent)
                {
                    string p = Path.Combine(d.FullName, "src", "Resources");
                    if (Directory.Exists(p))
                        folder = p;
                }
                return folder;
            }
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        /// <summary>
        /// Unlike Unity, which gives null when no asset is at the path, a missing path whose last
        /// part has no extension gives a blank placeholder here. A missing path with an extension
        /// gives null. A found file that is not asked for as a TextAsset also comes back as a
        /// placeholder.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = path + "|" + systemTypeInstance.FullName;
            if (!cache.TryGetValue(key, out Object found) || found == null)
                cache[key] = found = Make(path, systemTypeInstance);
            return found;
        }

        private static Object Make(string path, Type type)
        {
            string name = Path.GetFileName(path);
            string dir = Folder == null ? null : Path.Combine(Folder, Path.GetDirectoryName(path) ?? "");
            string file = dir != null && Directory.Exists(dir)
                ? Directory.GetFiles(dir).FirstOrDefault(f => (Path.GetFileNameWithoutExtension(f) == name || Path.GetFileName(f) == name) && !f.EndsWith(".meta")) : null;
            if (file != null && type.IsAssignableFrom(typeof(TextAsset)))
                return new TextAsset(name, File.ReadAllBytes(file));
            if (file == null && Path.HasExtension(name))
                return null;
            Object made = Placeholder(name, type, () => Load(path, typeof(GameObject)));
            Type named = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);
            if (made is GameObject prefab && named != null && typeof(MonoBehaviour).IsAssignableFrom(named) && GameObject.CanAdd(named))
                prefab.AddComponent(named);
            return made;
        }

        // A blank stand-in for art or a prefab: prefabs are inactive-in-scene assets whose components are added on first GetComponent.
        internal static Object Placeholder(string name, Type type, Func<Object> prefab)
        {
            if (type == typeof(TextAsset))
                return null;
            if (type == typeof(Object) || type == typeof(GameObject))
                return new GameObject(name) { placeholder = true, asset = true };
            if (typeof(Component).IsAssignableFrom(type))
                return ((GameObject)prefab()).GetComponent(type);
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (string k in cache.Where(p => ReferenceEquals(p.Value, assetToUnload)).Select(p => p.Key).ToArray())
                cache.Remove(k);
        }

        /// <summary>
        /// Unlike Unity's, which runs over later frames, this unloads nothing and the operation is
        /// already done.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation { done = true };
        }

        internal static void Clear()
        {
            cache.Clear();
        }
    }
}
