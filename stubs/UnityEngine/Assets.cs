// Stand-in for the Unity engine (UnityEngine): assets from files (Resources, AssetBundle as a zip, WWW) and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        internal Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        // Width and height come from the PNG's IHDR chunk.
        internal static Texture2D FromPng(string name, byte[] b)
        {
            // Only the size is read and no pixels are decoded, whereas Unity loads the image
            // itself.
            var t = new Texture2D { name = name };
            if (b.Length >= 24 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
            {
                t.width = b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19];
                t.height = b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23];
            }
            return t;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        /// <summary>
        /// Rect and pivot are ignored, whereas Unity cuts the sprite from the texture at that rect
        /// and places it about that pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, name = texture.name };
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; internal set; }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = lengthSamples / (float)frequency };

        // Length = data bytes / byte rate, read from the WAV chunks.
        internal static AudioClip FromWav(string name, byte[] b)
        {
            int rate = 0, data = 0;
            for (int p = 12; p + 8 <= b.Length;)
            {
                string id = Encoding.ASCII.GetString(b, p, 4);
                int size = BitConverter.ToInt32(b, p + 4);
                if (id == "fmt " && p + 20 <= b.Length) rate = BitConverter.ToInt32(b, p + 16);
                if (id == "data") { data = Math.Min(size, b.Length - p - 8); break; }
                if (size < 0) break;
                p += 8 + size + (size & 1);
            }
            return new AudioClip { name = name, length = rate > 0 ? data / (float)rate : 0 };
        }
    }

    static class Assets
    {
        internal static Object Make(string name, string extension, byte[] bytes)
        {
            switch (extension.ToLowerInvariant())
            {
                case ".png": return Texture2D.FromPng(name, bytes);
                case ".wav": return AudioClip.FromWav(name, bytes);
                default: return new TextAsset { name = name, bytes = bytes };
            }
        }
    }

    public static class Resources
    {
        // The project's Resources/ folder; set by the host.
        public static string folder = Path.GetFullPath("Resources");

        public static Object Load(string path)
        {
            var dir = Path.Combine(folder, Path.GetDirectoryName(path) ?? "");
            var n = Path.GetFileName(path);
            if (!Directory.Exists(dir)) return null;
            var f = Directory.GetFiles(dir, n + ".*").Where(x => Path.GetFileNameWithoutExtension(x) == n).OrderBy(x => x).FirstOrDefault();
            return f == null ? null : Assets.Make(n, Path.GetExtension(f), File.ReadAllBytes(f));
        }

        /// <summary>
        /// Frees nothing here, whereas Unity unloads every asset that is no longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }

    // A bundle is a zip whose entries are its assets: x.png a Texture2D "x", x.wav an AudioClip "x", else a TextAsset.
    public class AssetBundle : Object
    {
        readonly Dictionary<string, Object> assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            try
            {
                var bundle = new AssetBundle();
                using (var zip = new ZipArchive(new MemoryStream(binary)))
                    foreach (var e in zip.Entries.Where(e => e.Name != ""))
                    {
                        var m = new MemoryStream();
                        using (var s = e.Open()) s.CopyTo(m);
                        var n = Path.GetFileNameWithoutExtension(e.Name);
                        bundle.assets[n] = Assets.Make(n, Path.GetExtension(e.Name), m.ToArray());
                    }
                return bundle;
            }
            catch (InvalidDataException)
            {
                Debug.LogError("Failed to read data for the AssetBundle.");
                return null;
            }
        }

        public Object LoadAsset(string name) => !dead && assets.TryGetValue(name, out var o) ? o : null;

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (var o in assets.Values) o.dead = true;
            dead = true;
        }
    }

    // Reads "file://" URLs and plain paths; done at once.
    public class WWW
    {
        public readonly byte[] bytes;
        public readonly string error;
        readonly string file;
        Texture2D tex;

        public WWW(string url)
        {
            file = url.StartsWith("file://") ? url.Substring(7) : url;
            if (File.Exists(file)) bytes = File.ReadAllBytes(file);
            else { bytes = new byte[0]; error = "Couldn't open file " + file; }
        }

        public bool isDone => true;
        /// <summary>
        /// Hands back the same texture on every read, whereas Unity's WWW makes a new Texture2D
        /// each time texture is read.
        /// </summary>
        public Texture2D texture => tex ??= Texture2D.FromPng(Path.GetFileNameWithoutExtension(file), bytes);

        public void Dispose() { }
    }

    // Kept in playerprefs.json under persistentDataPath, written on every change.
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static string file;
        static Store store;

        static Store Data()
        {
            var f = Path.Combine(Application.persistentDataPath, "playerprefs.json");
            if (f != file) { file = f; store = File.Exists(f) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(f)) : new Store(); }
            return store;
        }

        /// <summary>
        /// Every setter writes the whole file through this method, whereas Unity writes prefs to
        /// disk only on quit or on PlayerPrefs.Save.
        /// </summary>
        static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, JsonSerializer.Serialize(store));
        }

        public static int GetInt(string key, int defaultValue = 0) => Data().ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data().strings.TryGetValue(key, out var v) ? v : defaultValue;
        public static bool HasKey(string key) => Data().ints.ContainsKey(key) || store.strings.ContainsKey(key);
        public static void SetInt(string key, int value) { Data().strings.Remove(key); store.ints[key] = value; Save(); }
        public static void SetString(string key, string value) { Data().ints.Remove(key); store.strings[key] = value; Save(); }
        public static void DeleteKey(string key) { Data().ints.Remove(key); store.strings.Remove(key); Save(); }
        public static void DeleteAll() { Data().ints.Clear(); store.strings.Clear(); Save(); }
    }
}
