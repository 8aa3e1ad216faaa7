// Stand-in for Unity's Object.Instantiate copying (Unity is not available here). A GameObject (or a component's
// GameObject) is cloned with its whole tree and every component's fields as Unity serializes them: values,
// strings, structs, Object references (remapped to the clones when they point inside the tree), arrays and List<T>
// of those, and [Serializable] classes copied by value (depth 10). Fields of other types (dictionaries, delegates,
// interfaces, plain classes) keep what the clone's constructor gave them. Other assets (materials, meshes ...) are
// copied member by member with their collections duplicated.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloning
    {
        const BindingFlags Fields = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        const int MaxDepth = 10;
        static readonly Dictionary<Type, bool> s_Serializable = new Dictionary<Type, bool>();
        static readonly HashSet<Type> s_InProgress = new HashSet<Type>();
        static readonly Dictionary<Type, bool> s_DeepStruct = new Dictionary<Type, bool>();
        static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        internal static Object Instantiate(Object original, Transform parent, bool worldStays, bool hasPose, Vector3 pos, Quaternion rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject go = original as GameObject;
            Component comp = original as Component;
            if (go == null && comp == null) return CloneAsset(original);
            GameObject src = go ?? comp.m_GameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            SceneData scene = parent != null ? parent.m_GameObject.m_Scene : Scenes.CreationScene;
            GameObject clone;
            Engine.s_DeferDepth++;
            try
            {
                clone = CreateTree(src, scene, map);
                foreach (KeyValuePair<object, object> kv in new List<KeyValuePair<object, object>>(map))
                {
                    Component c = kv.Key as Component;
                    if (c != null && !(c is Transform)) CopyFields(c, (Component)kv.Value, map);
                }
                clone.m_Name = src.m_Name + "(Clone)";
                Transform ct = clone.m_Transform, st = src.m_Transform;
                if (hasPose)
                {
                    if (parent != null) ct.Attach(parent);
                    ct.position = pos;
                    ct.rotation = rot;
                }
                else if (parent != null)
                {
                    Vector3 wp = st.position;
                    Quaternion wr = st.rotation;
                    ct.Attach(parent);
                    if (worldStays)
                    {
                        ct.position = wp;
                        ct.rotation = wr;
                    }
                }
                else
                {
                    ct.m_LocalPosition = st.position;
                    ct.m_LocalRotation = st.rotation;
                }
            }
            finally { Engine.s_DeferDepth--; }
            Engine.RefreshTree(clone);
            return go != null ? clone : (Object)map[comp];
        }

        /// <summary>Gives null serialized fields (public or [SerializeField]) the values Unity's serializer gives a
        /// new script or scene object: "" for strings, empty arrays and lists, new [Serializable] class instances.</summary>
        internal static void InitSerializedFields(object o, int depth)
        {
            for (Type t = o.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                        || f.GetValue(o) != null || !IsSerializable(f.FieldType) || typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                    Type ft = f.FieldType;
                    if (ft == typeof(string)) f.SetValue(o, "");
                    else if (ft.IsArray) f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (IsList(ft)) f.SetValue(o, Activator.CreateInstance(ft));
                    else if (ft.IsClass && depth < MaxDepth)
                    {
                        object v = Activator.CreateInstance(ft, true);
                        f.SetValue(o, v);
                        InitSerializedFields(v, depth + 1);
                    }
                }
            }
        }

        static GameObject CreateTree(GameObject src, SceneData scene, Dictionary<object, object> map)
        {
            Transform st = src.m_Transform;
            GameObject g = new GameObject(scene, src.m_Name, st.GetType());
            g.m_ActiveSelf = src.m_ActiveSelf;
            g.tag = src.tag;
            g.layer = src.layer;
            Transform gt = g.m_Transform;
            gt.m_LocalPosition = st.m_LocalPosition;
            gt.m_LocalRotation = st.m_LocalRotation;
            gt.m_LocalScale = st.m_LocalScale;
            map[src] = g;
            map[st] = gt;
            foreach (Component c in src.m_Components)
            {
                if (!(c is Transform) && !c.m_Destroyed) map[c] = Engine.CreateComponent(g, c.GetType());
            }
            foreach (Transform child in st.m_Children)
            {
                if (!child.m_Destroyed) CreateTree(child.m_GameObject, scene, map).m_Transform.Attach(gt);
            }
            return g;
        }

        static void CopyFields(Object src, Object dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
                 && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    // Every instance field whose type qualifies is copied, including private
                    // fields without [SerializeField], readonly fields and [NonSerialized] fields;
                    // Unity's Instantiate copies only serialized fields (public or
                    // [SerializeField], not readonly or [NonSerialized]), so in a clone Unity
                    // makes those other fields keep their initializer values.
                    if (IsSerializable(f.FieldType)) f.SetValue(dst, Copy(f.GetValue(src), map, 0));
                }
            }
            Behaviour b = src as Behaviour;
            if (b != null) ((Behaviour)dst).m_Enabled = b.m_Enabled;
        }

        static Object CloneAsset(Object original)
        {
            Object clone;
            if (original is ScriptableObject)
            {
                clone = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, clone, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
                ScriptInfo info = ScriptInfo.Get(clone.GetType());
                Engine.Call(clone, info.Awake);
                Engine.Call(clone, info.OnEnable);
            }
            else
            {
                clone = (Object)s_MemberwiseClone.Invoke(original, null);
                clone.m_InstanceID = Object.NextId();
                clone.m_Destroyed = clone.m_Dying = false;
                for (Type t = clone.GetType(); t != typeof(Object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(Fields))
                    {
                        object v = f.GetValue(clone);
                        if (v is Array) f.SetValue(clone, ((Array)v).Clone());
                        else if (v is ICollection && !(v is string)) f.SetValue(clone, DuplicateCollection(v));
                    }
                }
            }
            clone.m_Name = original.m_Name + "(Clone)";
            return clone;
        }

        static object DuplicateCollection(object v)
        {
            try { return Activator.CreateInstance(v.GetType(), v); }
            catch (Exception) { return v; }
        }

        internal static bool IsSerializable(Type t)
        {
            bool ok;
            if (s_Serializable.TryGetValue(t, out ok)) return ok;
            if (!s_InProgress.Add(t)) return true;
            // Any struct counts as serializable here, but Unity serializes a user-defined struct
            // only when it carries [Serializable], so a field of an unmarked struct is copied by
            // this Instantiate yet comes back as its default in Unity's clone.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) ok = true;
            else if (typeof(Delegate).IsAssignableFrom(t) || t.IsPointer || t.IsByRefLike) ok = false;
            else if (t.IsValueType) ok = true;
            else if (t.IsArray) ok = t.GetArrayRank() == 1 && IsElement(t.GetElementType());
            else if (IsList(t)) ok = IsElement(t.GetGenericArguments()[0]);
            else ok = t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false)
                      && (t.Namespace == null || !t.Namespace.StartsWith("System"));
            s_InProgress.Remove(t);
            s_Serializable[t] = ok;
            return ok;
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        static bool IsElement(Type e) { return !e.IsArray && !IsList(e) && IsSerializable(e); }

        /// <summary>True for a struct with fields that need copying deeper than by value.</summary>
        static bool IsDeepStruct(Type t)
        {
            bool deep;
            if (s_DeepStruct.TryGetValue(t, out deep)) return deep;
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                Type ft = f.FieldType;
                if (ft.IsPrimitive || ft.IsEnum || ft == typeof(string) || (ft.IsValueType && !IsDeepStruct(ft))) continue;
                deep = true;
                break;
            }
            s_DeepStruct[t] = deep;
            return deep;
        }

        static object Copy(object v, Dictionary<object, object> map, int depth)
        {
            // A null value stays null in the clone, while Unity's serializer writes a null string,
            // array, List<T> or [Serializable] class field as "", an empty collection or a fresh
            // instance, so such fields are not null in a clone Unity makes.
            if (v == null) return null;
            Object o = v as Object;
            if (o != null)
            {
                object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (t.IsValueType)
            {
                if (!IsDeepStruct(t) || depth >= MaxDepth) return v;
                object box = RuntimeHelpers.GetObjectValue(v);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (IsSerializable(f.FieldType)) f.SetValue(box, Copy(f.GetValue(box), map, depth + 1));
                }
                return box;
            }
            if (depth >= MaxDepth) return null;
            Array a = v as Array;
            if (a != null)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
                return n;
            }
            if (IsList(t))
            {
                IList l = (IList)v;
                IList n = (IList)Activator.CreateInstance(t, l.Count);
                foreach (object item in l) n.Add(Copy(item, map, depth + 1));
                return n;
            }
            if (!IsSerializable(t)) return v;
            // The copy takes the value's runtime type, while Unity's serializer goes by the
            // field's declared type, so a derived [Serializable] instance held in a base-typed
            // field keeps its subclass here but comes back as the base type in Unity.
            object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
            {
                foreach (FieldInfo f in b.GetFields(Fields))
                {
                    if (IsSerializable(f.FieldType)) f.SetValue(copy, Copy(f.GetValue(v), map, depth + 1));
                }
            }
            return copy;
        }
    }
}
