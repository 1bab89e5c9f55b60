// Stand-in for Unity's Object: names, Unity's null semantics for destroyed objects, Instantiate/Destroy/Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId = 1;
        // Every live non-scene object (materials, textures, ...) for FindObjectsOfType(typeof(Object)).
        internal static readonly List<Object> s_Assets = new List<Object>();

        internal bool m_Destroyed;
        int m_InstanceId;
        string m_Name = "";

        public Object()
        {
            m_InstanceId = s_NextId++;
            if (!(this is GameObject) && !(this is Component)) s_Assets.Add(this);
        }

        public string name
        {
            get { return InternalGetName(); }
            set { InternalSetName(value); }
        }
        internal virtual string InternalGetName() { return m_Name; }
        internal virtual void InternalSetName(string value) { m_Name = value ?? ""; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        // ---- Unity's null semantics ----
        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other)
        {
            if (other == null) return m_Destroyed;
            Object o = other as Object;
            if (ReferenceEquals(o, null)) return false;
            return this == o;
        }
        public override int GetHashCode() { return m_InstanceId; }

        // ---- Destroy ----
        public static void Destroy(Object obj)
        {
            if (IsNull(obj)) return;
            PlayerLoop.QueueDestroy(obj);
        }
        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj)) return;
            obj.InternalDestroyNow();
        }

        internal virtual void InternalDestroyNow()
        {
            m_Destroyed = true;
            s_Assets.Remove(this);
        }

        // ---- Find ----
        public static Object FindObjectOfType(Type type)
        {
            Object[] all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in GameObject.s_All)
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.m_Components)
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) found.Add(c);
            }
            if (!typeof(GameObject).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type))
                foreach (Object o in s_Assets)
                    if (!o.m_Destroyed && type.IsInstanceOfType(o)) found.Add(o);
            Array arr = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
            return (Object[])arr;
        }

        // ---- Instantiate ----
        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)InternalInstantiate(original, null, null);
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)InternalInstantiate(original, position, rotation);
        }

        static Object InternalInstantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if (IsNull(original)) throw new ArgumentException("Instantiate was given no object, or a destroyed one.");
            if (original is GameObject go)
                return ObjectCopier.CopyGameObject(go, position, rotation);
            if (original is Component comp)
            {
                GameObject copy = ObjectCopier.CopyGameObject(comp.gameObject, position, rotation);
                int index = comp.gameObject.m_Components.IndexOf(comp);
                return copy.m_Components[index];
            }
            Object clone = ObjectCopier.CopyAsset(original);
            clone.name = original.name + "(Clone)";
            return clone;
        }

        internal Object InternalShallowClone()
        {
            Object o = (Object)MemberwiseClone();
            // fresh identity
            o.m_InstanceId = s_NextId++;
            o.m_Destroyed = false;
            if (!(o is GameObject) && !(o is Component)) s_Assets.Add(o);
            return o;
        }

        internal static void InternalResetAll()
        {
            s_Assets.Clear();
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type Required;
        /// <summary>
        /// Only the one-type form exists here. Unity also has constructors taking two or three
        /// required types.
        /// </summary>
        public RequireComponent(Type requiredComponent) { Required = requiredComponent; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        /// <summary>
        /// The menu name is dropped. Unity keeps it to place the script in the editor's Add
        /// Component menu.
        /// </summary>
        public AddComponentMenu(string menuName) { }
    }

    public class MissingComponentException : Exception
    {
        public MissingComponentException(string message) : base(message) { }
    }
}

// `using UnityEngine.UI;` needs the namespace to hold a type; nothing in src uses one.
namespace UnityEngine.UI
{
    internal static class NamespaceMarker { }
}
