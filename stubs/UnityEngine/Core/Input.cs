// Stand-in for Unity's Input and LayerMask: input answered from the host's script; layers from the project settings file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Input
    {
        static readonly StringComparer Cmp = StringComparer.OrdinalIgnoreCase;
        internal static readonly HashSet<string> s_Held = new HashSet<string>(Cmp);
        internal static readonly HashSet<string> s_Down = new HashSet<string>(Cmp);
        internal static readonly bool[] s_MouseDown = new bool[3];
        internal static Vector3 s_MousePosition = new Vector3(0, 0, 0);

        internal static void Clear()
        {
            s_Held.Clear(); s_Down.Clear();
            for (int i = 0; i < 3; i++) s_MouseDown[i] = false;
            s_MousePosition = new Vector3(0, 0, 0);
        }

        public static Vector3 mousePosition { get { return s_MousePosition; } }

        public static bool GetMouseButtonDown(int button) { return button >= 0 && button < 3 && s_MouseDown[button]; }

        /// <summary>
        /// A button name the project does not define just gives false here. Unity throws an
        /// ArgumentException saying the button is not set up.
        /// </summary>
        public static bool GetButton(string buttonName) { return s_Held.Contains(buttonName); }
        public static bool GetButtonDown(string buttonName) { return s_Down.Contains(buttonName); }

        /// <summary>
        /// Only 1 or 0 comes back, keyed on a held name equal to the axis name. Unity reads the
        /// axis's configured keys and can return -1.
        /// </summary>
        public static float GetAxisRaw(string axisName) { return s_Held.Contains(axisName) ? 1f : 0f; }

        public static bool GetKeyDown(KeyCode key) { return AnyKey(s_Down, key); }

        static bool AnyKey(HashSet<string> set, KeyCode key)
        {
            foreach (string s in set) if (ParseKey(s, out KeyCode k) && k == key) return true;
            return false;
        }

        internal static bool ParseKey(string s, out KeyCode key)
        {
            key = default(KeyCode);
            return s.Length > 0 && char.IsLetter(s[0]) && Enum.TryParse(s, true, out key) && Enum.IsDefined(typeof(KeyCode), key);
        }
    }

    public struct LayerMask
    {
        int m_Mask;

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }

        /// <summary>
        /// Only layers from the settings file are known. Unity also names its built-in layers, such
        /// as Default, so those give -1 here unless the file lists them.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            foreach (var kv in ProjectSettings.Layers) if (kv.Value == layerName) return kv.Key;
            return -1;
        }
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
            return mask;
        }
    }

    // The project's tags and layers, from ProjectSettings.json next to the Resources root; every
    // object starts "Untagged".
    internal static class ProjectSettings
    {
        static SortedDictionary<int, string> s_Layers;
        static HashSet<string> s_Tags;

        internal static void Reload() { s_Layers = null; s_Tags = null; }

        internal static SortedDictionary<int, string> Layers { get { Load(); return s_Layers; } }
        internal static bool IsTag(string tag) { Load(); return tag != null && s_Tags.Contains(tag); }

        static void Load()
        {
            if (s_Layers != null) return;
            s_Layers = new SortedDictionary<int, string>();
            s_Tags = new HashSet<string> { "Untagged" };
            string file = Path.Combine(Path.GetDirectoryName(Resources.Root.TrimEnd('/', '\\')) ?? ".", "ProjectSettings.json");
            if (!File.Exists(file)) return;
            JObject o = JObject.Parse(File.ReadAllText(file));
            if (o["tags"] is JArray tags) foreach (JToken t in tags) s_Tags.Add((string)t);
            if (o["layers"] is JObject layers)
                foreach (var p in layers.Properties()) s_Layers[int.Parse(p.Name)] = (string)p.Value;
        }
    }
}
