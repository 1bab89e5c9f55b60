// Stand-in for Unity's serialization: the JSON prefab loader and the Instantiate copier.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    internal static class PrefabLoader
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

        // Builds the prefab as an inactive template GameObject; null (and an error) if the file is bad.
        internal static GameObject Load(string file, string path)
        {
            JObject json;
            try { json = JObject.Parse(File.ReadAllText(file)); }
            catch (Exception e) { Debug.LogError("Prefab '" + path + "' could not be read: " + e.Message); return null; }
            var pending = new List<KeyValuePair<object, JObject>>();
            GameObject root = BuildNode(json, null, path, pending);
            foreach (var p in pending)
                foreach (JProperty prop in p.Value.Properties())
                    if (prop.Name != "type") SetMember(p.Key, prop.Name, prop.Value, root, path);
            return root;
        }

        static GameObject BuildNode(JObject node, Transform parent, string path, List<KeyValuePair<object, JObject>> pending)
        {
            var go = new GameObject((string)node["name"] ?? Resources.AssetName(path));
            if (parent == null) go.m_IsTemplate = true;
            else { go.transform.m_Parent = parent; parent.m_Children.Add(go.transform); }
            if (node["tag"] != null)
            {
                try { go.tag = (string)node["tag"]; }
                catch (Exception e) { Debug.LogError("Prefab '" + path + "': " + e.Message); }
            }
            JToken layer = node["layer"];
            if (layer != null) go.layer = layer.Type == JTokenType.String ? Math.Max(0, LayerMask.NameToLayer((string)layer)) : (int)layer;
            if (node["active"] != null) go.m_ActiveSelf = (bool)node["active"];
            Transform t = go.transform;
            if (node["position"] is JArray pos) t.localPosition = Vec3(pos);
            if (node["rotation"] is JArray rot) t.localRotation = Quaternion.Euler(Vec3(rot));
            if (node["scale"] is JArray scale) t.localScale = Vec3(scale);

            var claimed = new HashSet<Component>();
            if (node["components"] is JArray comps)
                foreach (JObject c in comps.OfType<JObject>())
                {
                    string typeName = (string)c["type"];
                    Type type = FindType(typeName);
                    if (type == null) { Debug.LogError("Prefab '" + path + "': unknown component type '" + typeName + "'"); continue; }
                    Component comp = go.m_Components.FirstOrDefault(x => x.GetType() == type && !claimed.Contains(x)) ?? go.AddComponent(type);
                    claimed.Add(comp);
                    pending.Add(new KeyValuePair<object, JObject>(comp, c));
                }
            if (node["children"] is JArray children)
                foreach (JObject child in children.OfType<JObject>()) BuildNode(child, t, path, pending);
            return go;
        }

        static Vector3 Vec3(JArray a) { return new Vector3((float)a[0], (float)a[1], (float)a[2]); }

        static Type FindType(string name)
        {
            if (name == null) return null;
            if (s_Types.TryGetValue(name, out Type found)) return found;
            var assemblies = AppDomain.CurrentDomain.GetAssemblies().OrderBy(a => a == typeof(Object).Assembly ? 0 : 1).ToArray();
            foreach (Assembly a in assemblies)
                if ((found = a.GetType(name)) != null) break;
            if (found == null)
                found = assemblies.SelectMany(Types).FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
            return s_Types[name] = found;
        }
        static IEnumerable<Type> Types(Assembly a)
        {
            try { return a.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }

        static void SetMember(object target, string key, JToken value, GameObject root, string path)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(key, All);
                if (f != null && !f.IsStatic && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                {
                    f.SetValue(target, Convert(value, f.FieldType, root, path));
                    return;
                }
            }
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                PropertyInfo p = t.GetProperty(key, All);
                if (p != null && p.CanWrite && p.GetIndexParameters().Length == 0)
                {
                    p.SetValue(target, Convert(value, p.PropertyType, root, path), null);
                    return;
                }
            }
            Debug.LogWarning("Prefab '" + path + "': " + target.GetType().Name + " has no serialized field or property '" + key + "'");
        }

        static object Convert(JToken v, Type type, GameObject root, string path)
        {
            if (v == null || v.Type == JTokenType.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (v.Type == JTokenType.String) return Resources.Load((string)v, type);
                JObject o = (JObject)v;
                if (o["ref"] != null) return Ref(root, (string)o["ref"], type, path);
                var inst = Activator.CreateInstance(type, true);
                foreach (JProperty p in o.Properties()) SetMember(inst, p.Name, p.Value, root, path);
                return inst;
            }
            if (type.IsEnum)
                return v.Type == JTokenType.String ? Enum.Parse(type, (string)v, true) : Enum.ToObject(type, (long)v);
            if (type == typeof(LayerMask))
            {
                if (v.Type == JTokenType.Integer) return (LayerMask)(int)v;
                return (LayerMask)LayerMask.GetMask(v is JArray names ? names.Select(n => (string)n).ToArray() : new[] { (string)v });
            }
            if (v is JArray arr)
            {
                if (type == typeof(Quaternion)) return Quaternion.Euler(Vec3(arr));
                if (type.IsValueType && type.Assembly == typeof(Object).Assembly)
                {
                    ConstructorInfo ctor = type.GetConstructors().FirstOrDefault(c => c.GetParameters().Length == arr.Count);
                    if (ctor != null)
                        return ctor.Invoke(ctor.GetParameters().Select((p, i) => arr[i].ToObject(p.ParameterType)).ToArray());
                }
                if (type.IsArray)
                {
                    Array a = Array.CreateInstance(type.GetElementType(), arr.Count);
                    for (int i = 0; i < arr.Count; i++) a.SetValue(Convert(arr[i], type.GetElementType(), root, path), i);
                    return a;
                }
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    var list = (IList)Activator.CreateInstance(type);
                    foreach (JToken item in arr) list.Add(Convert(item, type.GetGenericArguments()[0], root, path));
                    return list;
                }
            }
            if (v is JObject obj && type != typeof(string) && !type.IsPrimitive)
            {
                object inst = ObjectCopier.NewInstance(type);
                foreach (JProperty p in obj.Properties()) SetMember(inst, p.Name, p.Value, root, path);
                return inst;
            }
            return v.ToObject(type);
        }

        static object Ref(GameObject root, string refPath, Type type, string path)
        {
            Transform t = string.IsNullOrEmpty(refPath) ? root.transform : root.transform.Find(refPath);
            if (t == null) { Debug.LogError("Prefab '" + path + "': no object at '" + refPath + "'"); return null; }
            if (type.IsAssignableFrom(typeof(GameObject))) return t.gameObject;
            return t.gameObject.GetComponent(type);
        }
    }

    // Instantiate's copy: Unity's serialized fields for game components, the whole state for engine ones.
    internal static class ObjectCopier
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static readonly Assembly s_Engine = typeof(Object).Assembly;

        internal static object NewInstance(Type type)
        {
            if (type.IsValueType) return Activator.CreateInstance(type);
            return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : System.Runtime.Serialization.FormatterServices.GetUninitializedObject(type);
        }

        internal static GameObject CopyGameObject(GameObject original, Vector3? position, Quaternion? rotation)
        {
            var map = new Dictionary<object, object>(RefEq.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject copy = CopyTree(original, null, map, pairs);
            copy.name = original.name + "(Clone)";
            Transform ct = copy.transform;
            ct.localPosition = position ?? original.transform.position;
            ct.localRotation = rotation ?? original.transform.rotation;
            foreach (var p in pairs) CopyComponent(p.Key, p.Value, map);
            copy.RefreshActivation();
            return copy;
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(src.name);
            map[src] = go;
            go.tag = src.tag;
            go.layer = src.layer;
            go.m_ActiveSelf = src.m_ActiveSelf;
            Transform t = go.transform, st = src.transform;
            map[st] = t;
            if (parent != null) { t.m_Parent = parent; parent.m_Children.Add(t); }
            t.localPosition = st.localPosition;
            t.localRotation = st.localRotation;
            t.localScale = st.localScale;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component n = go.InternalCreate(c.GetType());
                if (n is MonoBehaviour mb) PlayerLoop.Register(mb);
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (Transform child in st.m_Children) CopyTree(child.gameObject, t, map, pairs);
            return go;
        }

        static void CopyComponent(Component src, Component dst, Dictionary<object, object> map)
        {
            // Engine components are copied field by field including private state, which is the
            // stub's own way of reproducing what Unity copies natively; game components only get
            // Unity's serialized fields.
            bool engine = src.GetType().Assembly == s_Engine;
            for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(All))
                {
                    if (f.IsStatic || f.IsLiteral) continue;
                    if (engine) f.SetValue(dst, DeepClone(f.GetValue(src), map));
                    else if (IsSerialized(f)) f.SetValue(dst, CopySerialized(f.GetValue(src), f.FieldType, map, 0));
                }
        }

        // Materials and other assets: a fresh object with the same state.
        internal static Object CopyAsset(Object original)
        {
            Object clone = original.InternalShallowClone();
            var map = new Dictionary<object, object>(RefEq.Instance) { { original, clone } };
            for (Type t = original.GetType(); t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(All))
                    if (!f.IsStatic && !f.IsLiteral) f.SetValue(clone, DeepClone(f.GetValue(original), map));
            return clone;
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsNotSerialized) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) return false;
            return IsSerializableType(f.FieldType, true);
        }

        static bool IsSerializableType(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (allowCollection && t.IsArray && t.GetArrayRank() == 1) return IsSerializableType(t.GetElementType(), false);
            if (allowCollection && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return IsSerializableType(t.GetGenericArguments()[0], false);
            if (t.Assembly == s_Engine) return true;
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return t.IsSerializable && !t.IsAbstract && !t.IsInterface && !typeof(Delegate).IsAssignableFrom(t);
        }

        static object CopySerialized(object value, Type type, Dictionary<object, object> map, int depth)
        {
            // A null value stays null in the copy, whereas Unity's serializer gives a null field
            // of a plain serializable class, array or list a new empty instance when it copies an
            // object.
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out object m) ? m : o;
            Type vt = value.GetType();
            if (vt.IsPrimitive || vt.IsEnum || value is string) return value;
            if (vt.Assembly == s_Engine) return DeepClone(value, map);
            if (value is Array a)
            {
                Array n = Array.CreateInstance(vt.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopySerialized(a.GetValue(i), vt.GetElementType(), map, depth), i);
                return n;
            }
            if (value is IList list && vt.IsGenericType)
            {
                var n = (IList)Activator.CreateInstance(vt);
                foreach (object item in list) n.Add(CopySerialized(item, vt.GetGenericArguments()[0], map, depth));
                return n;
            }
            if (depth > 7) return null;
            object inst = NewInstance(vt);
            for (Type t = vt; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(All))
                    if (!f.IsStatic && IsSerialized(f)) f.SetValue(inst, CopySerialized(f.GetValue(value), f.FieldType, map, depth + 1));
            return inst;
        }

        // Copies a whole object graph; Objects are remapped into the copied tree or shared.
        static object DeepClone(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (map.TryGetValue(value, out object done)) return done;
            Type vt = value.GetType();
            if (value is Object || vt.IsPrimitive || vt.IsEnum || value is string || value is Delegate || value is Type || value is MemberInfo) return value;
            if (vt.IsValueType) return value;
            if (value is Array a)
            {
                Array n = (Array)a.Clone();
                map[value] = n;
                for (int i = 0; i < a.Length; i++) n.SetValue(DeepClone(a.GetValue(i), map), i);
                return n;
            }
            bool collection = vt.IsGenericType && vt.Namespace == "System.Collections.Generic";
            if (vt.Namespace != null && vt.Namespace.StartsWith("System") && !collection) return value;
            object clone = s_MemberwiseClone.Invoke(value, null);
            map[value] = clone;
            for (Type t = vt; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(All))
                    if (!f.IsStatic) f.SetValue(clone, DeepClone(f.GetValue(value), map));
            return clone;
        }
    }

    internal sealed class RefEq : IEqualityComparer<object>
    {
        internal static readonly RefEq Instance = new RefEq();
        public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }
        public int GetHashCode(object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
    }
}
