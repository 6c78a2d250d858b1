// Stands in for the Unity engine: asset types (TextAsset with real text; blank Material, Texture, Shader).
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] data;

        internal TextAsset(string name, byte[] bytes)
        {
            this.name = name;
            data = bytes;
        }

        public string text
        {
            get
            {
                int bom = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, bom, data.Length - bom);
            }
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Gives a new shader for any name, whereas Unity's Shader.Find gives null for an unknown
        /// one.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class Material : Object
    {
        public Shader shader = Shader.Find("Standard");
        public Texture mainTexture;
    }
}
