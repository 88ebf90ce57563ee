// Stand-in for the Unity engine's application calls: platform, scene loading, links,
// screenshots, and the screen size the host set.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android }

    internal static class Screen
    {
        internal static int s_width = 1024, s_height = 768;
    }

    public static class Application
    {
        internal static RuntimePlatform s_platform = RuntimePlatform.WindowsPlayer;
        internal static string s_loadedLevelName = "";

        public static RuntimePlatform platform { get { return s_platform; } }
        public static string loadedLevelName { get { return s_loadedLevelName; } }

        /// <summary>The scene is loaded at the end of the frame.</summary>
        public static void LoadLevel(string name) { Engine.s_pendingLevel = name; }

        public static void OpenURL(string url) { Engine.Out.WriteLine("OpenURL: " + url); }

        /// <summary>No renderer here: writes a blank white PNG of the screen's size; a file it cannot write is an error line, as in the engine.</summary>
        public static void CaptureScreenshot(string filename)
        {
            int w = Screen.s_width, h = Screen.s_height;
            byte[] raw = new byte[(w * 3 + 1) * h];
            for (int y = 0; y < h; y++)
                for (int i = 1; i <= w * 3; i++) raw[y * (w * 3 + 1) + i] = 255;
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] header = new byte[13];
            BigEndian(header, 0, (uint)w);
            BigEndian(header, 4, (uint)h);
            header[8] = 8;
            header[9] = 2;
            Chunk(png, "IHDR", header);
            MemoryStream data = new MemoryStream();
            using (ZLibStream z = new ZLibStream(data, CompressionLevel.Optimal, true)) z.Write(raw, 0, raw.Length);
            Chunk(png, "IDAT", data.ToArray());
            Chunk(png, "IEND", new byte[0]);
            try { File.WriteAllBytes(filename, png.ToArray()); }
            catch (IOException e) { Engine.Out.WriteLine("Error: the screenshot " + filename + " cannot be saved: " + e.Message); }
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] head = new byte[8];
            BigEndian(head, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= i < 8 ? head[i] : data[i - 8];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            byte[] tail = new byte[4];
            BigEndian(tail, 0, ~crc);
            s.Write(tail, 0, 4);
        }

        static void BigEndian(byte[] b, int at, uint v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Out.WriteLine(message); }
    }
}
