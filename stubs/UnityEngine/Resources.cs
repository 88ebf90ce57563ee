// Stand-in for the Unity engine's resources: text assets read from Resources/<path>.xml (or
// .txt) beside the game's assembly.
using System;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal string m_text;
        public string text { get { return m_text; } }
    }

    public class AsyncOperation
    {
    }

    public static class Resources
    {
        public static Object Load(string path, Type systemTypeInstance)
        {
            foreach (string ext in new[] { ".xml", ".txt" })
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (File.Exists(file)) return new TextAsset { name = Path.GetFileName(path), m_text = File.ReadAllText(file) };
            }
            return null;
        }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    /// <summary>Only a parameter type here; nothing downloads.</summary>
    public class WWW
    {
        public bool isDone { get { return true; } }
        public string text { get { return ""; } }
        public string error { get { return null; } }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface IAchievement
    {
    }
}
