// Stand-in for Unity's Resources and its plain assets (TextAsset, Texture, Texture2D, Font): files under a folder on disk.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        // The text assets the game loads: compiled static data and visual scripting data.
        const string TextExtension = ".bytes";
        const string PrefabExtension = ".prefab.json";
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        internal static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        internal static void ClearCache() { s_Cache.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            Type type = systemTypeInstance ?? typeof(Object);
            path = path.Replace('\\', '/').Trim('/');
            List<string> files = FilesFor(path);
            string prefab = files.FirstOrDefault(f => f.EndsWith(PrefabExtension, StringComparison.OrdinalIgnoreCase));
            string text = files.FirstOrDefault(f => Extension(f) == TextExtension);
            string art = files.FirstOrDefault(f => f != prefab && f != text);

            // Prefabs are read from JSON files with the .prefab.json extension instead of Unity's
            // own asset format, and only a GameObject request or a Component type can take a
            // prefab.
            if (prefab != null && (type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type)))
            {
                GameObject template = (GameObject)Cached("prefab|" + prefab, () => PrefabLoader.Load(prefab, path));
                if (template == null || type.IsAssignableFrom(typeof(GameObject))) return template;
                return template.GetComponent(type);
            }
            if (text != null && type.IsAssignableFrom(typeof(TextAsset)))
                return Cached("text|" + text, () => new TextAsset { name = AssetName(text), m_Bytes = File.ReadAllBytes(text) });
            if (art != null && type != typeof(GameObject) && type != typeof(TextAsset) && !typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
                return Cached("art|" + type.FullName + "|" + art, () =>
                {
                    // Textures, fonts and other art come back as empty instances that carry only
                    // the file's name; unlike Unity, nothing of the image or glyph data is read
                    // from disk.
                    Object o = (Object)Activator.CreateInstance(type, true);
                    o.name = AssetName(art);
                    return o;
                });
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            path = (path ?? "").Replace('\\', '/').Trim('/');
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new T[0];
            var found = new List<T>();
            var seen = new HashSet<string>();
            foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
            {
                if (file.EndsWith(".meta")) continue;
                string rel = file.Substring(Root.Length).Replace('\\', '/').Trim('/');
                rel = rel.Substring(0, rel.Length - Extension(file).Length);
                if (!seen.Add(rel)) continue;
                if (Load(rel, typeof(T)) is T asset) found.Add(asset);
            }
            return found.OrderBy(a => a.name, StringComparer.Ordinal).ToArray();
        }

        static Object Cached(string key, Func<Object> make)
        {
            if (!s_Cache.TryGetValue(key, out Object o) || o == null) s_Cache[key] = o = make();
            return o;
        }

        // The files whose asset path (file path without extension) is `path`; exact case first.
        static List<string> FilesFor(string path)
        {
            string full = Path.Combine(Root, path);
            string dir = Path.GetDirectoryName(full), name = Path.GetFileName(full);
            if (!Directory.Exists(dir) || name.Length == 0) return new List<string>();
            string[] all = Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal).ToArray();
            var exact = all.Where(f => AssetName(f) == name).ToList();
            return exact.Count > 0 ? exact : all.Where(f => string.Equals(AssetName(f), name, StringComparison.OrdinalIgnoreCase)).ToList();
        }

        static string Extension(string file)
        {
            return file.EndsWith(PrefabExtension, StringComparison.OrdinalIgnoreCase) ? PrefabExtension : Path.GetExtension(file).ToLowerInvariant();
        }
        internal static string AssetName(string file)
        {
            string n = Path.GetFileName(file);
            return n.Substring(0, n.Length - Extension(file).Length);
        }
    }

    /// <summary>
    /// Only the raw bytes are exposed here; Unity's TextAsset also offers the contents as a text
    /// string.
    /// </summary>
    public class TextAsset : Object
    {
        internal byte[] m_Bytes = new byte[0];
        public byte[] bytes { get { return m_Bytes; } }
    }

    /// <summary>
    /// Texture, Texture2D and Font carry no members of their own here, so calls on width, height,
    /// pixels or font size that exist on Unity's classes are not available.
    /// </summary>
    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class Font : Object { }
}
