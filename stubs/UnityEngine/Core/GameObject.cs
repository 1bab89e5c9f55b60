// Stand-in for Unity's GameObject: components, activation, tags/layers, Find, primitives.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> s_All = new List<GameObject>();
        [ThreadStatic] internal static GameObject s_Constructing;

        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_IsTemplate; // a loaded prefab: never active in the hierarchy
        string m_Tag = "Untagged";
        int m_Layer;

        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            s_All.Add(this);
            AddComponent(typeof(Transform));
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return (Transform)m_Components[0]; } }
        public GameObject gameObject { get { return this; } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } } // Unity 4 shortcut

        public string tag
        {
            get { return m_Tag; }
            set
            {
                if (!ProjectSettings.IsTag(value)) throw new Exception("Unknown tag '" + value + "': not in the project settings.");
                m_Tag = value;
            }
        }
        public bool CompareTag(string tag) { return m_Tag == tag; }

        public int layer
        {
            get { return m_Layer; }
            set
            {
                if (value < 0 || value > 31) throw new ArgumentException("Layer " + value + " is outside 0 to 31.");
                m_Layer = value;
            }
        }

        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed || !m_ActiveSelf || m_IsTemplate) return false;
                Transform p = transform.m_Parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            RefreshActivation();
        }

        // Sends Awake/OnEnable/OnDisable to this tree's behaviours whose state no longer matches.
        internal void RefreshActivation()
        {
            if (m_Destroyed) return;
            foreach (Component c in m_Components.ToArray())
                if (c is MonoBehaviour mb) mb.RefreshState();
            foreach (Transform child in transform.m_Children.ToArray())
                child.gameObject.RefreshActivation();
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            if (m_Destroyed) throw new Exception("AddComponent on the destroyed object '" + name + "'.");
            if (m_Components.Count > 0 && componentType == typeof(Transform)) return transform;
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(rc.Required) == null) AddComponent(rc.Required);
            Component c = InternalCreate(componentType);
            if (c is MonoBehaviour mb)
            {
                PlayerLoop.Register(mb);
                mb.RefreshState();
            }
            return c;
        }

        // Creates and attaches a component without sending any message.
        internal Component InternalCreate(Type componentType)
        {
            GameObject previous = s_Constructing;
            s_Constructing = this;
            Component c;
            try { c = (Component)Activator.CreateInstance(componentType, true); }
            catch (System.Reflection.TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            finally { s_Constructing = previous; }
            c.m_GameObject = this;
            m_Components.Add(c);
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public T[] GetComponents<T>()
        {
            return m_Components.Where(c => !c.m_Destroyed && c is T).Cast<T>().ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>(false).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            CollectInChildren(list, includeInactive);
            return list.ToArray();
        }
        void CollectInChildren<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && c is T t) list.Add(t);
            foreach (Transform child in transform.m_Children)
                child.gameObject.CollectInChildren(list, includeInactive);
        }

        // Calls the named method (0 or 1 parameter, public or not) on every MonoBehaviour.
        internal void InternalSendMessage(string methodName, object arg)
        {
            foreach (Component c in m_Components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_Destroyed)
                    Messages.Send(mb, methodName, arg);
        }

        // ---- find ----
        public static GameObject Find(string name)
        {
            bool rooted = name.StartsWith("/");
            string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (GameObject go in s_All)
            {
                if (!go.activeInHierarchy || go.name != parts[0]) continue;
                if (rooted && go.transform.m_Parent != null) continue;
                if (parts.Length == 1) return go;
                Transform t = go.transform.Find(parts[1]);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            if (!ProjectSettings.IsTag(tag)) throw new Exception("Unknown tag '" + tag + "': not in the project settings.");
            return s_All.Where(g => g.activeInHierarchy && g.m_Tag == tag).ToArray();
        }

        /// <summary>
        /// Every primitive gets a BoxCollider here, whatever its type. Unity gives a Sphere a
        /// SphereCollider, a Capsule a CapsuleCollider, and a Plane or Quad a MeshCollider.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            go.AddComponent(typeof(MeshFilter));
            go.AddComponent(typeof(BoxCollider));
            go.AddComponent(typeof(MeshRenderer));
            return go;
        }

        // ---- destruction ----
        internal override void InternalDestroyNow()
        {
            if (m_Destroyed) return;
            bool wasActive = activeInHierarchy;
            if (wasActive) SendDisable();
            SendDestroy();
            Transform t = transform;
            if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
            t.m_Parent = null;
            MarkDestroyed();
        }

        void SendDisable()
        {
            foreach (Component c in m_Components.ToArray())
                if (c is MonoBehaviour mb) mb.SendDisable();
            foreach (Transform child in transform.m_Children.ToArray())
                child.gameObject.SendDisable();
        }

        void SendDestroy()
        {
            foreach (Component c in m_Components.ToArray())
                if (c is MonoBehaviour mb) mb.SendDestroy();
            foreach (Transform child in transform.m_Children.ToArray())
                child.gameObject.SendDestroy();
        }

        void MarkDestroyed()
        {
            foreach (Transform child in transform.m_Children.ToArray()) child.gameObject.MarkDestroyed();
            foreach (Component c in m_Components)
            {
                c.m_Destroyed = true;
                if (c is MonoBehaviour mb) PlayerLoop.Unregister(mb);
            }
            m_Destroyed = true;
            s_All.Remove(this);
        }
    }

}
