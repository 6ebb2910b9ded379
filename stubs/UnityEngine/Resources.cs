// Stand-in for the game engine: loading assets from the Resources folder (no art ships).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        // Folder that holds the data files; default: Resources/ beside the program.
        public static string RootPath { get; set; } = DefaultRoot;

        public static string DefaultRoot
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        // TextAsset: <RootPath>/<path>.json (or .txt), null if missing.
        // Sprite and AudioClip: a blank placeholder named after the last path segment.
        public static T Load<T>(string path) where T : Object
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            string key = typeof(T).Name + ":" + path;
            if (cache.TryGetValue(key, out Object cached) && cached)
            {
                return (T)cached;
            }
            Object result = null;
            string last = path.Replace('\\', '/');
            last = last.Substring(last.LastIndexOf('/') + 1);
            if (typeof(T) == typeof(TextAsset))
            {
                foreach (string ext in new[] { ".json", ".txt" })
                {
                    string file = Path.Combine(RootPath, path + ext);
                    if (File.Exists(file))
                    {
                        result = new TextAsset(File.ReadAllText(file)) { name = last };
                        break;
                    }
                }
                // Files are re-read each time so tests may change them.
                return (T)result;
            }
            if (typeof(T) == typeof(Sprite))
            {
                result = new Sprite { name = last };
            }
            else if (typeof(T) == typeof(AudioClip))
            {
                result = new AudioClip { name = last };
            }
            if (result != null)
            {
                cache[key] = result;
            }
            return (T)result;
        }

        internal static void ClearCache()
        {
            cache.Clear();
        }
    }

    public class TextAsset : Object
    {
        private readonly string content;

        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            content = text ?? "";
        }

        public string text
        {
            get { return content; }
        }

        public override string ToString()
        {
            return content;
        }
    }

    // A blank image: only its name is meaningful.
    public class Sprite : Object
    {
    }

    // A silent clip; length in seconds (1 by default).
    public class AudioClip : Object
    {
        private float clipLength = 1f;

        public float length
        {
            get { return clipLength; }
            set { clipLength = value; }
        }
    }
}
