// Stand-in for Crosstales' Bad Word Filter controller: checks text against word lists shipped as data (Resources "BadWords/<list>", a word a line).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Crosstales.BadWord
{
    public class BadWordController
    {
        static BadWordController instance;
        readonly Dictionary<string, string[]> lists = new Dictionary<string, string[]>();

        public static BadWordController Instance
        {
            get
            {
                if (instance == null) instance = new BadWordController();
                return instance;
            }
        }

        public bool IsBadWord(string text, string source)
        {
            string[] words;
            if (!lists.TryGetValue(source, out words))
            {
                TextAsset asset = Resources.Load<TextAsset>("BadWords/" + source);
                words = asset == null ? new string[0] : asset.text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
                lists[source] = words;
            }
            string compact = text.Replace(" ", "");
            foreach (string word in words)
            {
                if (compact.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0) return true;
            }
            return false;
        }
    }
}
