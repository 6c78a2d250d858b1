// Stands in for the Unity engine: AssetBundle, here a zip of named assets (text assets as text, the rest blank placeholders).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        internal static readonly Dictionary<string, AssetBundle> loaded = new Dictionary<string, AssetBundle>();

        private readonly Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        private string key;

        public static AssetBundle LoadFromFile(string path)
        {
            string full = Path.GetFullPath(path);
            // Only a repeat load of the same full path is refused, whereas Unity refuses any
            // bundle whose contents are already loaded, whatever its path.
            if (loaded.ContainsKey(full))
            {
                Debug.LogError("The AssetBundle '" + path + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            if (!File.Exists(full))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            var b = new AssetBundle { name = Path.GetFileName(path), key = full };
            try
            {
                using ZipArchive zip = ZipFile.OpenRead(full);
                foreach (ZipArchiveEntry e in zip.Entries.Where(e => e.Name.Length > 0))
                {
                    using var s = new MemoryStream();
                    using (Stream es = e.Open())
                        es.CopyTo(s);
                    b.entries[e.FullName] = s.ToArray();
                }
            }
            catch (InvalidDataException)
            {
                Debug.LogError("Failed to decompress data for the AssetBundle '" + path + "'.");
                return null;
            }
            loaded[full] = b;
            return b;
        }

        // The entry named assetName (full path, file name, or file name without extension), preferring one whose
        // extension suits the asked type when several share the name.
        private string Entry(string assetName, Type type)
        {
            StringComparison c = StringComparison.OrdinalIgnoreCase;
            string[] found = entries.Keys.Where(k => k.Equals(assetName, c) || Path.GetFileName(k).Equals(assetName, c)
                || Path.GetFileNameWithoutExtension(k).Equals(assetName, c)).ToArray();
            // When no same-named entry has a fitting extension, the first same-named entry is used
            // anyway and an asset of the asked type is made from it (a TextAsset of a .png's
            // bytes, say), whereas Unity returns null when no asset of that name has the type.
            return found.FirstOrDefault(k => NaturalType(k) != null && type.IsAssignableFrom(NaturalType(k))) ?? found.FirstOrDefault();
        }

        public T LoadAsset<T>(string assetName) where T : Object => LoadAsset(assetName, typeof(T)) as T;

        public Object LoadAsset(string assetName, Type type)
        {
            string entry = Entry(assetName, type);
            if (entry == null)
                return null;
            string key = entry + "|" + type.FullName;
            if (!assets.TryGetValue(key, out Object asset) || asset == null)
            {
                string name = Path.GetFileNameWithoutExtension(entry);
                if (type == typeof(Object))
                    type = NaturalType(entry) ?? typeof(GameObject);
                if (type == typeof(TextAsset))
                    asset = new TextAsset(name, entries[entry]);
                else
                    asset = Resources.Placeholder(name, type, () => LoadAsset(assetName, typeof(GameObject)));
                assets[key] = asset;
            }
            return asset;
        }

        public T[] LoadAllAssets<T>() where T : Object => LoadAllAssets(typeof(T)).Cast<T>().ToArray();

        private Object[] LoadAllAssets(Type type)
        {
            return entries.Keys.Where(k => type.IsAssignableFrom(NaturalType(k) ?? type)).Select(k => LoadAsset(k, type == typeof(Object) ? NaturalType(k) ?? typeof(GameObject) : type))
                .Where(a => a != null).ToArray();
        }

        // The asset type an entry's extension names, or null when the extension says nothing.
        private static Type NaturalType(string entry)
        {
            switch (Path.GetExtension(entry).ToLowerInvariant())
            {
                case ".bytes": case ".csv": case ".json": case ".xml": return typeof(TextAsset);
                case ".png": return typeof(Texture2D);
                case ".mat": return typeof(Material);
                case ".prefab": return typeof(GameObject);
                default: return null;
            }
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (key != null)
                loaded.Remove(key);
            if (unloadAllLoadedObjects)
            {
                foreach (Object a in assets.Values)
                    EngineHost.Kill(a);
            }
            assets.Clear();
            destroyed = true;
        }
    }
}
