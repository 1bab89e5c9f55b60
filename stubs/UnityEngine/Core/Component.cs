// Stand-in for Unity's Component, Behaviour and MonoBehaviour: lifecycle messages and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public Component() { m_GameObject = GameObject.s_Constructing; }

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }
        public string tag { get { return m_GameObject.tag; } }

        internal override string InternalGetName() { return m_GameObject != null ? m_GameObject.name : base.InternalGetName(); }
        internal override void InternalSetName(string value) { if (m_GameObject != null) m_GameObject.name = value; else base.InternalSetName(value); }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(false); }

        // Unity 4 shortcuts.
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

        internal override void InternalDestroyNow()
        {
            if (m_Destroyed) return;
            // Destroying a Transform throws here. Unity instead logs an error and leaves the
            // Transform in place.
            if (this is Transform) throw new Exception("A Transform goes only with its GameObject; destroy that instead.");
            if (this is MonoBehaviour mb)
            {
                mb.SendDisable();
                mb.SendDestroy();
                PlayerLoop.Unregister(mb);
            }
            m_Destroyed = true;
            m_GameObject.m_Components.Remove(this);
        }
    }

    /// <summary>
    /// This Behaviour has no enabled flag, so a script's OnEnable, OnDisable and coroutines follow
    /// only its GameObject's activeInHierarchy. In Unity, Behaviour.enabled gates these too.
    /// </summary>
    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_Started, m_EnableSent;
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

        // Awake on first activation, then OnEnable/OnDisable to follow activeInHierarchy.
        internal void RefreshState()
        {
            if (m_Destroyed) return;
            bool active = gameObject.activeInHierarchy;
            if (active && !m_Awoken)
            {
                m_Awoken = true;
                Messages.Call(this, "Awake");
                if (m_Destroyed) return;
                active = gameObject.activeInHierarchy;
            }
            bool should = active && m_Awoken;
            if (should && !m_EnableSent) { m_EnableSent = true; Messages.Call(this, "OnEnable"); }
            else if (!should && m_EnableSent) { m_EnableSent = false; Messages.Call(this, "OnDisable"); }
            if (!active) StopAllCoroutines();
        }

        internal void SendDisable()
        {
            if (m_EnableSent) { m_EnableSent = false; Messages.Call(this, "OnDisable"); }
        }
        internal void SendDestroy()
        {
            StopAllCoroutines();
            if (m_Awoken) { m_Awoken = false; Messages.Call(this, "OnDestroy"); }
        }

        internal void EnsureStarted()
        {
            if (m_Started || !m_EnableSent || m_Destroyed) return;
            m_Started = true;
            Messages.Call(this, "Start");
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("StartCoroutine on '" + name + "', which is inactive: the coroutine does not run.");
                return null;
            }
            var c = new Coroutine(this, routine);
            m_Coroutines.Add(c);
            c.Step();
            if (c.m_Done) m_Coroutines.Remove(c);
            return c;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in m_Coroutines) c.m_Done = true;
            m_Coroutines.Clear();
        }
    }

    public class YieldInstruction { }

    // A running coroutine: a stack of enumerators, stepped once a frame.
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        Coroutine m_WaitingFor;
        internal bool m_Done;
        internal int m_StartFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Stack.Push(routine);
            m_StartFrame = Time.frameCount;
        }

        internal void Step()
        {
            while (!m_Done)
            {
                if (m_WaitingFor != null)
                {
                    if (!m_WaitingFor.m_Done) return;
                    m_WaitingFor = null;
                }
                IEnumerator top = m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e, m_Owner);
                    Finish();
                    return;
                }
                if (m_Done) return;
                if (!moved)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0) { Finish(); return; }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested) { m_Stack.Push(nested); continue; }
                if (current is Coroutine other) { m_WaitingFor = other; continue; }
                // A yielded object that is neither an IEnumerator nor a Coroutine just resumes on
                // the next step. Unity honours instructions such as WaitForSeconds or
                // WaitForEndOfFrame instead.
                return; // null or anything else: wait a frame
            }
        }

        void Finish()
        {
            m_Done = true;
            m_Owner.m_Coroutines.Remove(this);
        }
    }

    // Finds and calls messages by name (public or not), cached per type.
    internal static class Messages
    {
        static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> s_Cache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

        // Methods of that name, most derived first: [0] = parameterless, [1] = one parameter.
        static MethodInfo[] Find(Type type, string name)
        {
            if (!s_Cache.TryGetValue(type, out var byName)) s_Cache[type] = byName = new Dictionary<string, MethodInfo[]>();
            if (byName.TryGetValue(name, out var found)) return found;
            found = new MethodInfo[2];
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n < 2 && found[n] == null) found[n] = m;
                }
            byName[name] = found;
            return found;
        }

        internal static bool Has(MonoBehaviour b, string name) { return Find(b.GetType(), name)[0] != null; }

        internal static void Call(MonoBehaviour b, string name)
        {
            MethodInfo m = Find(b.GetType(), name)[0];
            if (m != null) Invoke(b, m, null);
        }

        internal static void Send(MonoBehaviour b, string name, object arg)
        {
            MethodInfo[] ms = Find(b.GetType(), name);
            MethodInfo one = ms[1];
            if (one != null && (arg == null ? !one.GetParameters()[0].ParameterType.IsValueType : one.GetParameters()[0].ParameterType.IsInstanceOfType(arg)))
                Invoke(b, one, new[] { arg });
            else if (ms[0] != null)
                Invoke(b, ms[0], null);
        }

        static void Invoke(MonoBehaviour b, MethodInfo m, object[] args)
        {
            try
            {
                object result = m.Invoke(b, args);
                // A message written as a coroutine (IEnumerator Start) runs as one.
                if (result is IEnumerator e && !b.m_Destroyed && b.gameObject.activeInHierarchy) b.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, b); }
            catch (Exception e) { Debug.LogException(e, b); }
        }
    }
}
