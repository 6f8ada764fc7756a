// Stand-in for Unity's asset types, Resources and AssetBundle (the engine is not on this machine): text assets come from files, art is a blank named object.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text { get { return Encoding.UTF8.GetString(data); } }
        public byte[] bytes { get { return data; } }
        public override string ToString() { return text; }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, DXT5 = 12 }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { format = textureFormat; }
        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
        /// <summary>
        /// Both Apply overloads do nothing here; in Unity they upload pixel changes to the GPU.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        /// <summary>
        /// The texture is left untouched here; Unity copies pixels from the active render target
        /// into it.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        // Keeps the size read from a PNG or JPEG header; the pixels themselves are not decoded.
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24) return false;
            if (data[0] == 0x89 && data[1] == (byte)'P')
            {
                width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
                return true;
            }
            if (data[0] == 0xFF && data[1] == 0xD8)
            {
                for (int i = 2; i + 8 < data.Length;)
                {
                    if (data[i] != 0xFF) { i++; continue; }
                    byte m = data[i + 1];
                    if (m >= 0xC0 && m <= 0xC3) { height = (data[i + 5] << 8) | data[i + 6]; width = (data[i + 7] << 8) | data[i + 8]; return true; }
                    i += 2 + ((data[i + 2] << 8) | data[i + 3]);
                }
                return true;
            }
            return false;
        }
    }

    public static class ImageConversion
    {
        // A real PNG of the texture's size (black); JPG gives the same PNG bytes.
        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            int w = Math.Max(1, tex.width), h = Math.Max(1, tex.height);
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
            {
                var row = new byte[1 + w * 3];
                for (int y = 0; y < h; y++) z.Write(row, 0, row.Length);
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            var ihdr = new byte[13];
            Put(ihdr, 0, w); Put(ihdr, 4, h);
            ihdr[8] = 8; ihdr[9] = 2;
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        public static byte[] EncodeToJPG(this Texture2D tex) { return EncodeToPNG(tex); }
        /// <summary>
        /// The quality argument is ignored, and the bytes are a PNG rather than the JPEG Unity
        /// returns.
        /// </summary>
        public static byte[] EncodeToJPG(this Texture2D tex, int quality) { return EncodeToPNG(tex); }
        /// <summary>
        /// markNonReadable is ignored here; in Unity, true frees the CPU copy of the pixels after
        /// upload.
        /// </summary>
        public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable) { return tex.LoadImage(data); }

        static void Put(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            Put(head, 0, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= i < 8 ? head[i] : data[i - 8];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            var tail = new byte[4];
            Put(tail, 0, (int)~crc);
            s.Write(tail, 0, 4);
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
        }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; internal set; }
        /// <summary>
        /// Both calls only return true here; Unity loads or frees the clip's sample data.
        /// </summary>
        public bool LoadAudioData() { return true; }
        public bool UnloadAudioData() { return true; }
    }

    public class Material : Object
    {
        public Material() { }
        /// <summary>
        /// Only the name and color are copied here; Unity's copy constructor also takes the shader
        /// and all its properties.
        /// </summary>
        public Material(Material source) { name = source.name; color = source.color; }
        public Color color { get; set; } = Color.white;
    }

    public class RuntimeAnimatorController : Object { }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        internal static string root;
        internal static string Root { get { return string.IsNullOrEmpty(root) ? Path.Combine(AppContext.BaseDirectory, "Resources") : root; } }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        // A TextAsset (or an untyped load) reads the file under the Resources root whose path without
        // extension matches; any other type gets a blank placeholder named after the last path part.
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            path = path.Replace('\\', '/').Trim('/');
            string key = systemTypeInstance.FullName + "|" + path.ToLowerInvariant();
            lock (cache)
            {
                if (cache.TryGetValue(key, out var hit) && hit != null) return hit;
                Object made;
                if (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(TextAsset))
                {
                    string file = FindFile(path);
                    if (file == null) return null;
                    made = new TextAsset(File.ReadAllBytes(file));
                }
                else made = Placeholder(systemTypeInstance, path);
                if (made == null) return null;
                made.name = path.Substring(path.LastIndexOf('/') + 1);
                cache[key] = made;
                return made;
            }
        }
        /// <summary>
        /// This always returns an empty array, where Unity returns every asset of the type in that
        /// folder.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object { return new T[0]; }
        public static void UnloadAsset(Object assetToUnload) { }
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.MarkDone(); return op; }

        internal static Object Placeholder(Type type, string path)
        {
            string n = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(GameObject)) return new GameObject(n, true);
            if (!typeof(Object).IsAssignableFrom(type) || type.IsAbstract || typeof(Component).IsAssignableFrom(type)) return null;
            if (type == typeof(Texture2D)) return new Texture2D(2, 2) { name = n };
            if (type == typeof(Sprite)) return Sprite.Create(new Texture2D(2, 2) { name = n }, new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
            return (Object)Activator.CreateInstance(type, true);
        }

        static string FindFile(string path)
        {
            var dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            string want = Path.GetFileName(path);
            foreach (var f in Directory.GetFiles(dir))
            {
                if (f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
                if (string.Equals(Path.GetFileNameWithoutExtension(f), want, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(Path.GetFileName(f), want, StringComparison.OrdinalIgnoreCase)) return f;
            }
            return null;
        }
        internal static void Clear() { lock (cache) cache.Clear(); }
    }

    public class AssetBundle : Object
    {
        internal readonly List<string> loadedNames = new List<string>();
        public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }
        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
        // Every asked asset exists: a blank object of the asked type named after the file (for GameObject a prefab with EngineHost.BundlePrefabComponents).
        public Object LoadAsset(string name, Type type)
        {
            if (destroyed || name == null) return null;
            string n = name.Replace('\\', '/');
            n = n.Substring(n.LastIndexOf('/') + 1);
            int dot = n.LastIndexOf('.');
            if (dot > 0) n = n.Substring(0, dot);
            var o = type == typeof(GameObject) ? new GameObject(n, true, EngineHost.BundlePrefabComponents) : Resources.Placeholder(type == typeof(Object) ? typeof(TextAsset) : type, n);
            if (o == null) return null;
            o.name = n;
            if (o is GameObject && EngineHost.BundlePrefabBuilt != null) EngineHost.BundlePrefabBuilt(name, (GameObject)o);
            loadedNames.Add(name.ToLowerInvariant());
            return o;
        }
        /// <summary>
        /// Both return empty arrays here, not the bundle's contents as in Unity.
        /// </summary>
        public Object[] LoadAllAssets() { return new Object[0]; }
        public T[] LoadAllAssets<T>() where T : Object { return new T[0]; }
        public string[] GetAllAssetNames() { return loadedNames.ToArray(); }
        /// <summary>
        /// The flag is ignored, so objects already loaded stay alive, where Unity destroys them
        /// when it is true; later LoadAsset calls give null.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { destroyed = true; }
        public static void UnloadAllAssetBundles(bool unloadAllObjects) { }
    }

    public static class Caching
    {
        public static bool ClearCache() { return true; }
        public static bool ready { get { return true; } }
    }

    public class WWW
    {
        // Unity's form escaping: a space becomes '+'.
        public static string EscapeURL(string s) { return s == null ? null : Uri.EscapeDataString(s).Replace("%20", "+"); }
        public static string UnEscapeURL(string s) { return s == null ? null : Uri.UnescapeDataString(s.Replace('+', ' ')); }
    }
}
