// Stand-in for the Unity engine (UnityEngine): assets. A bundle is the folder StreamingAssets/<path>;
// an asset is the file in it named like the asset. A TextAsset is the file's bytes, a GameObject is a
// prefab file (see Prefab), and art that is not shipped (Sprite, Texture2D, AudioClip) comes back blank.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width = 1, height = 1;
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        /// <summary>
        /// Nothing is decoded and the size stays as it was, whereas Unity's LoadImage decodes PNG
        /// or JPG data, resizes the texture and returns false on data it cannot read.
        /// </summary>
        public bool LoadImage(byte[] data) { return data != null; }
        /// <summary>
        /// Gives an empty array, where Unity returns the PNG-encoded pixels; EncodeToJPG below
        /// returns this too.
        /// </summary>
        public byte[] EncodeToPNG() { return new byte[0]; }
        public void Apply() { }
    }

    public static class ImageConversion
    {
        public static byte[] EncodeToJPG(Texture2D tex) { return tex.EncodeToPNG(); }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        public Bounds bounds { get { return new Bounds { size = Vector3.one }; } }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, name = texture == null ? "" : texture.name };
        }
    }

    public struct Bounds
    {
        public Vector3 center, size;
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; internal set; }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
    }

    public class AssetBundle : Object
    {
        static readonly Dictionary<string, AssetBundle> loaded = new Dictionary<string, AssetBundle>();
        readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        string folder;

        // Opens the bundle folder; a bundle of art that is not shipped opens empty.
        public static AssetBundle LoadFromFile(string path)
        {
            // A missing folder still gives a bundle, and a path already open gives the same bundle
            // again, where Unity returns null in both cases.
            string key = Path.GetFullPath(path);
            if (!loaded.TryGetValue(key, out AssetBundle b))
                loaded[key] = b = new AssetBundle { folder = key, name = Path.GetFileName(key) };
            return b;
        }

        public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }

        public Object LoadAsset(string name, Type type)
        {
            string key = type.Name + ":" + name;
            if (!cache.TryGetValue(key, out Object o)) cache[key] = o = Assets.Load(folder, name, type);
            return o;
        }

        public void Unload(bool all) { }
    }

    public static class Resources
    {
        static string Root { get { return Application.streamingAssetsPath; } }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Assets.Load(Path.Combine(Root, Path.GetDirectoryName(path) ?? ""), Path.GetFileName(path), typeof(T));
        }

        public static Object Load(string path) { return Load<Object>(path); }

        // Every asset of the folder (or sheet) at path; blank art: the folder's files, or ten blank digits.
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Root, path);
            // A missing folder gives ten blanks here; Unity returns an empty array.
            if (!Directory.Exists(dir)) return Enumerable.Range(0, 10).Select(i => (T)Assets.Blank(typeof(T), path + "_" + i)).ToArray();
            return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => (T)Assets.Load(dir, Path.GetFileNameWithoutExtension(f), typeof(T))).ToArray();
        }
    }

    internal static class Assets
    {
        internal static Object Load(string folder, string name, Type type)
        {
            string file = Directory.Exists(folder)
                ? Directory.GetFiles(folder).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name)
                : null;
            if (type == typeof(GameObject))
            {
                if (file == null) return null;
                return Prefab.Load(file);
            }
            if (type == typeof(TextAsset))
            {
                if (file == null) { Debug.LogError("asset not found: " + Path.Combine(folder, name)); return null; }
                return new TextAsset { name = name, bytes = File.ReadAllBytes(file) };
            }
            return Blank(type, name);
        }

        internal static Object Blank(Type type, string name)
        {
            if (type == typeof(Sprite) || type == typeof(Object)) return new Sprite { name = name, texture = new Texture2D(1, 1) { name = name } };
            if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(1, 1) { name = name };
            if (type == typeof(AudioClip)) return new AudioClip { name = name };
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }
    }

    // A real HTTP GET, made at once and done from the next frame on (the scripts wait on isDone).
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

        public string url { get; private set; }
        public byte[] bytes { get; private set; }
        public string error { get; private set; }
        readonly int frame = Time.frameCount;
        public bool isDone { get { return Time.frameCount > frame; } }
        public float progress { get { return 1f; } }
        public string text { get { return bytes == null ? "" : Encoding.UTF8.GetString(bytes); } }

        public Texture2D texture
        {
            get { var t = new Texture2D(1, 1); t.LoadImage(bytes); return t; }
        }

        public WWW(string url)
        {
            this.url = url;
            try
            {
                // The constructor blocks until the reply comes or the five-second timeout ends,
                // unlike Unity's WWW, which downloads in the background.
                using (HttpResponseMessage r = client.GetAsync(url).GetAwaiter().GetResult())
                {
                    bytes = r.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                    if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
                }
            }
            catch (Exception e) { error = e.Message; }
        }

        public void Dispose() { }
    }
}
