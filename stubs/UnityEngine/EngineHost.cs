// Stand-in for the Unity player loop (Unity is not available here). EngineHost is the host-facing entry (beyond
// Unity's API): the start (host/) and the tests register scenes and resources, create prefabs and run frames.
// Engine (internal) keeps the live objects and calls the scripts' messages as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>Raised at the start of each Step, after Time advanced and before any script runs.</summary>
        public static event Action BeforeUpdate;

        /// <summary>Raised at the end of Reset, so other stand-ins can drop their static state.</summary>
        public static event Action Resetting;

        /// <summary>Raised for each object just before it is destroyed (GameObjects, components, assets; not on Reset).</summary>
        public static event Action<Object> Destroying;

        /// <summary>How many exceptions scripts threw (messages, coroutines, Invoke, scene builders) since Reset;
        /// each one is also printed through Debug.LogException and the loop goes on.</summary>
        public static int ExceptionCount { get; private set; }

        /// <summary>The last exception counted in ExceptionCount, or null.</summary>
        public static Exception LastException { get; private set; }

        /// <summary>Destroys every object (without calling their messages), unloads every scene, forgets the
        /// registered scenes and resources, clears the SceneManager events, and resets Time, Application's quit
        /// flag and the exception count. Then raises Resetting.</summary>
        public static void Reset()
        {
            Engine.Clear();
            Scenes.Init();
            Resources.Clear();
            Coroutines.Clear();
            Time.Reset();
            Application.Reset();
            PlayerPrefs.Forget();
            SceneManager.ClearEvents();
            ExceptionCount = 0;
            LastException = null;
            Resetting?.Invoke();
        }

        /// <summary>build() creates the scene's objects; the build index is the order of registration.</summary>
        public static void RegisterScene(string name, Action build) { Scenes.Register(name, build); }

        /// <summary>Resources.Load(path) returns create()'s result (called once, kept until Reset).</summary>
        public static void RegisterResource(string path, Func<Object> create) { Resources.s_Factories[path] = create; }

        /// <summary>A GameObject asset: in no scene; its components get no messages. GameObjects parented under it
        /// become part of it. Instantiate(prefab) makes a live copy.</summary>
        public static GameObject CreatePrefab(string name) { return new GameObject(Scenes.s_Prefabs, name, typeof(Transform)); }

        /// <summary>One frame: pending scene loads, Start, FixedUpdate (skipped while timeScale is 0),
        /// WaitForFixedUpdate coroutines, Update, coroutines and Invoke calls, LateUpdate, WaitForEndOfFrame
        /// coroutines, then due Destroy calls.</summary>
        public static void Step()
        {
            Time.Advance();
            try { BeforeUpdate?.Invoke(); }
            catch (Exception e) { ReportException(e); }
            Scenes.ProcessPending();
            Engine.RunStarts();
            if (Time.timeScale > 0f)
            {
                // FixedUpdate and WaitForFixedUpdate coroutines run exactly once per Step whenever
                // timeScale is above 0. Unity instead runs its fixed step zero or more times per
                // frame to keep pace with the fixed time interval.
                Engine.Each(Engine.s_Fixed, ScriptInfo.FixedUpdateIndex);
                Coroutines.TickFixed();
                Engine.RunStarts();
            }
            Engine.Each(Engine.s_Update, ScriptInfo.UpdateIndex);
            Coroutines.TickUpdate();
            Engine.Each(Engine.s_Late, ScriptInfo.LateUpdateIndex);
            Coroutines.TickEndOfFrame();
            Engine.ProcessDestroys();
        }

        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++) Step();
        }

        internal static void ReportException(Exception e)
        {
            ExceptionCount++;
            LastException = e;
            Debug.LogException(e);
        }

        internal static void RaiseDestroying(Object obj)
        {
            try { Destroying?.Invoke(obj); }
            catch (Exception e) { ReportException(e); }
        }
    }

    /// <summary>The methods a script type receives, looked up once per type (private and inherited ones too).</summary>
    internal sealed class ScriptInfo
    {
        internal const int FixedUpdateIndex = 0, UpdateIndex = 1, LateUpdateIndex = 2;
        internal MethodInfo Awake, OnEnable, Start, OnDisable, OnDestroy;
        internal readonly MethodInfo[] Frame = new MethodInfo[3];

        static readonly Dictionary<Type, ScriptInfo> s_Cache = new Dictionary<Type, ScriptInfo>();

        internal static ScriptInfo Get(Type t)
        {
            ScriptInfo info;
            if (s_Cache.TryGetValue(t, out info)) return info;
            info = new ScriptInfo
            {
                Awake = Engine.FindMessage(t, "Awake", null, false),
                OnEnable = Engine.FindMessage(t, "OnEnable", null, false),
                Start = Engine.FindMessage(t, "Start", null, false),
                OnDisable = Engine.FindMessage(t, "OnDisable", null, false),
                OnDestroy = Engine.FindMessage(t, "OnDestroy", null, false),
            };
            info.Frame[FixedUpdateIndex] = Engine.FindMessage(t, "FixedUpdate", null, false);
            info.Frame[UpdateIndex] = Engine.FindMessage(t, "Update", null, false);
            info.Frame[LateUpdateIndex] = Engine.FindMessage(t, "LateUpdate", null, false);
            s_Cache[t] = info;
            return info;
        }
    }

    internal static class Engine
    {
        /// <summary>The GameObject a component being constructed belongs to (read by Component's constructor).</summary>
        internal static GameObject s_Attaching;
        /// <summary>While above 0 (inside Instantiate), new components get no messages yet.</summary>
        internal static int s_DeferDepth;

        internal static readonly List<MonoBehaviour> s_Fixed = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> s_Update = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> s_Late = new List<MonoBehaviour>();
        static readonly Queue<MonoBehaviour> s_StartQueue = new Queue<MonoBehaviour>();
        static List<KeyValuePair<Object, double>> s_PendingDestroy = new List<KeyValuePair<Object, double>>();

        // Live components by exact type, for FindObjectsOfType; destroyed ones are dropped lazily.
        static readonly Dictionary<Type, List<Component>> s_ByType = new Dictionary<Type, List<Component>>();
        static readonly Dictionary<Type, List<Type>> s_Matching = new Dictionary<Type, List<Type>>();
        static int s_Dead;

        static readonly Dictionary<string, MethodInfo[]> s_Messages = new Dictionary<string, MethodInfo[]>();

        internal static void Clear()
        {
            foreach (List<Component> list in s_ByType.Values)
            {
                foreach (Component c in list)
                {
                    c.m_Destroyed = true;
                    if (c.m_GameObject != null) c.m_GameObject.m_Destroyed = true;
                }
            }
            s_ByType.Clear();
            s_Matching.Clear();
            s_Dead = 0;
            s_Fixed.Clear();
            s_Update.Clear();
            s_Late.Clear();
            s_StartQueue.Clear();
            s_PendingDestroy.Clear();
            s_DeferDepth = 0;
            s_Attaching = null;
        }

        // ---- registry ----
        internal static void Register(Component c)
        {
            List<Component> list;
            if (!s_ByType.TryGetValue(c.GetType(), out list))
            {
                list = new List<Component>();
                s_ByType[c.GetType()] = list;
                s_Matching.Clear();
            }
            list.Add(c);
        }

        /// <summary>Components of the type (or derived) on active GameObjects in loaded scenes, enabled or not.</summary>
        internal static Object[] FindAll(Type type, bool firstOnly)
        {
            if (s_Dead > 256)
            {
                foreach (List<Component> l in s_ByType.Values) l.RemoveAll(c => c.m_Destroyed);
                s_Dead = 0;
            }
            List<Type> types;
            if (!s_Matching.TryGetValue(type, out types))
            {
                types = new List<Type>();
                foreach (Type t in s_ByType.Keys)
                {
                    if (type.IsAssignableFrom(t)) types.Add(t);
                }
                s_Matching[type] = types;
            }
            List<Object> found = new List<Object>();
            foreach (Type t in types)
            {
                foreach (Component c in s_ByType[t])
                {
                    if (c.m_Destroyed || c.m_GameObject.m_Scene.isPrefab || !c.m_GameObject.activeInHierarchy) continue;
                    found.Add(c);
                    if (firstOnly) break;
                }
                if (firstOnly && found.Count > 0) break;
            }
            Array result = Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), found.Count);
            for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
            return (Object[])result;
        }

        internal static bool IsLive(GameObject go)
        {
            return go != null && !go.m_Destroyed && go.m_Scene.IsLive && go.activeInHierarchy
                && (Scenes.s_Building == null || go.m_InstanceID < Scenes.s_BuildFirstId);
        }

        // ---- components and their messages ----
        internal static Component AddComponent(GameObject go, Type t)
        {
            if (typeof(Transform).IsAssignableFrom(t)) return t.IsInstanceOfType(go.m_Transform) ? go.m_Transform : null;
            if (t.IsAbstract || !typeof(Component).IsAssignableFrom(t))
            {
                Debug.LogError("AddComponent asking for invalid type " + t.Name);
                return null;
            }
            foreach (RequireComponent rc in t.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                {
                    if (req == null || req.IsAbstract || req == typeof(Collider) || req == typeof(Renderer) || req == typeof(Component)
                        || req == typeof(Behaviour) || req == typeof(MonoBehaviour) || go.GetComponent(req) != null) continue;
                    AddComponent(go, req);
                }
            }
            Component c = CreateComponent(go, t);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null) RefreshBehaviour(mb);
            return c;
        }

        /// <summary>Constructs, attaches and registers a component; no messages.</summary>
        internal static Component CreateComponent(GameObject go, Type t)
        {
            GameObject prev = s_Attaching;
            s_Attaching = go;
            Component c;
            try { c = (Component)Activator.CreateInstance(t, true); }
            finally { s_Attaching = prev; }
            if (c is MonoBehaviour) Cloning.InitSerializedFields(c, 0);
            c.m_GameObject = go;
            go.m_Components.Add(c);
            Register(c);
            return c;
        }

        /// <summary>Brings the behaviours of go and its descendants in line with their activity (Awake, OnEnable,
        /// OnDisable; deactivation stops coroutines).</summary>
        internal static void RefreshTree(GameObject go)
        {
            RefreshComponents(go);
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (!child.m_Destroyed && child.m_Parent == go.m_Transform) RefreshTree(child.m_GameObject);
            }
        }

        internal static void RefreshComponents(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null) RefreshBehaviour(mb);
            }
        }

        internal static void RefreshBehaviour(MonoBehaviour mb)
        {
            if (mb.m_Destroyed || s_DeferDepth > 0) return;
            ScriptInfo info = ScriptInfo.Get(mb.GetType());
            bool live = IsLive(mb.m_GameObject);
            if (live && !mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Call(mb, info.Awake);
                if (mb.m_Destroyed) return;
                live = IsLive(mb.m_GameObject);
            }
            bool enable = live && mb.m_Enabled;
            if (enable && !mb.m_OnEnabled)
            {
                mb.m_OnEnabled = true;
                if (!mb.m_Started && !mb.m_StartQueued)
                {
                    mb.m_StartQueued = true;
                    s_StartQueue.Enqueue(mb);
                }
                Call(mb, info.OnEnable);
            }
            else if (!enable && mb.m_OnEnabled)
            {
                mb.m_OnEnabled = false;
                Call(mb, info.OnDisable);
            }
            if (!live && mb.m_Awoken) Coroutines.Stop(mb, c => true);
        }

        internal static void RunStarts()
        {
            while (s_StartQueue.Count > 0)
            {
                MonoBehaviour mb = s_StartQueue.Dequeue();
                mb.m_StartQueued = false;
                if (mb.m_Destroyed || mb.m_Started || !mb.m_OnEnabled) continue;
                mb.m_Started = true;
                ScriptInfo info = ScriptInfo.Get(mb.GetType());
                // The frame lists are appended to here, so FixedUpdate, Update and LateUpdate
                // calls follow the order in which scripts passed Start. Unity's script execution
                // order settings, such as DefaultExecutionOrder, play no part.
                if (info.Frame[ScriptInfo.FixedUpdateIndex] != null) s_Fixed.Add(mb);
                if (info.Frame[ScriptInfo.UpdateIndex] != null) s_Update.Add(mb);
                if (info.Frame[ScriptInfo.LateUpdateIndex] != null) s_Late.Add(mb);
                IEnumerator routine = Call(mb, info.Start) as IEnumerator;
                if (routine != null && !mb.m_Destroyed && IsLive(mb.m_GameObject)) Coroutines.Start(mb, routine, null);
            }
        }

        internal static void Each(List<MonoBehaviour> list, int index)
        {
            bool dead = false;
            foreach (MonoBehaviour mb in list.ToArray())
            {
                if (mb.m_Destroyed) dead = true;
                else if (mb.m_OnEnabled) Call(mb, ScriptInfo.Get(mb.GetType()).Frame[index]);
            }
            if (dead) list.RemoveAll(m => m.m_Destroyed);
        }

        /// <summary>Calls a script method; an exception is reported (printed and counted), not thrown.</summary>
        internal static object Call(Object target, MethodInfo m, object[] args = null)
        {
            if (m == null) return null;
            try { return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
            catch (Exception e)
            {
                EngineHost.ReportException(e);
                return null;
            }
        }

        /// <summary>The script method called name taking value (hasValue) or nothing; most derived first.</summary>
        internal static MethodInfo FindMessage(Type type, string name, object value, bool hasValue)
        {
            string key = type.AssemblyQualifiedName + ":" + name;
            MethodInfo[] candidates;
            if (!s_Messages.TryGetValue(key, out candidates))
            {
                List<MethodInfo> list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        if (m.Name == name && !m.IsAbstract && !m.ContainsGenericParameters && m.GetParameters().Length <= 1) list.Add(m);
                    }
                }
                candidates = list.ToArray();
                s_Messages[key] = candidates;
            }
            if (hasValue)
            {
                foreach (MethodInfo m in candidates)
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length != 1) continue;
                    Type pt = ps[0].ParameterType;
                    if (value == null ? (!pt.IsValueType || Nullable.GetUnderlyingType(pt) != null) : pt.IsInstanceOfType(value)) return m;
                }
            }
            foreach (MethodInfo m in candidates)
            {
                if (m.GetParameters().Length == 0) return m;
            }
            return null;
        }

        /// <summary>Calls the method on every MonoBehaviour of go that has it; true if any had it.</summary>
        internal static bool SendMessage(GameObject go, string name, object value, bool hasValue)
        {
            bool found = false;
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_Destroyed) continue;
                MethodInfo m = FindMessage(mb.GetType(), name, value, hasValue);
                if (m == null) continue;
                found = true;
                Call(mb, m, m.GetParameters().Length == 1 ? new[] { value } : null);
            }
            return found;
        }

        // ---- destruction ----
        internal static void ScheduleDestroy(Object obj, float t)
        {
            s_PendingDestroy.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + t));
        }

        internal static void ProcessDestroys()
        {
            while (true)
            {
                List<Object> due = new List<Object>();
                List<KeyValuePair<Object, double>> keep = new List<KeyValuePair<Object, double>>();
                foreach (KeyValuePair<Object, double> p in s_PendingDestroy)
                {
                    if (p.Value <= Time.s_Time + Time.Epsilon) due.Add(p.Key);
                    else keep.Add(p);
                }
                if (due.Count == 0) return;
                s_PendingDestroy = keep;
                foreach (Object obj in due) DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed || obj.m_Dying) return;
            obj.m_Dying = true;
            GameObject go = obj as GameObject;
            Component c = obj as Component;
            if (go != null) DestroyGameObject(go);
            else if (c is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (c != null)
            {
                Disable(c as MonoBehaviour);
                DestroyComponent(c);
                c.m_GameObject.m_Components.Remove(c);
            }
            else
            {
                ScriptableObject so = obj as ScriptableObject;
                if (so != null)
                {
                    ScriptInfo info = ScriptInfo.Get(so.GetType());
                    Call(so, info.OnDisable);
                    Call(so, info.OnDestroy);
                }
                EngineHost.RaiseDestroying(obj);
                obj.m_Destroyed = true;
            }
        }

        static void DestroyGameObject(GameObject go)
        {
            List<GameObject> all = new List<GameObject>();
            CollectTree(go, all);
            foreach (GameObject g in all)
            {
                foreach (Component c in g.m_Components.ToArray()) Disable(c as MonoBehaviour);
            }
            foreach (GameObject g in all)
            {
                foreach (Component c in g.m_Components.ToArray()) DestroyComponent(c);
                EngineHost.RaiseDestroying(g);
                g.m_Destroyed = true;
            }
            Transform parent = go.m_Transform.m_Parent;
            if (parent != null) parent.m_Children.Remove(go.m_Transform);
            else go.m_Scene.roots.Remove(go);
        }

        static void CollectTree(GameObject go, List<GameObject> all)
        {
            if (go.m_Destroyed) return;
            go.m_Dying = true;
            all.Add(go);
            foreach (Transform child in go.m_Transform.m_Children) CollectTree(child.m_GameObject, all);
        }

        static void Disable(MonoBehaviour mb)
        {
            if (mb == null || !mb.m_OnEnabled) return;
            mb.m_OnEnabled = false;
            Call(mb, ScriptInfo.Get(mb.GetType()).OnDisable);
        }

        static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed) return;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                if (mb.m_Awoken)
                {
                    mb.m_Awoken = false;
                    Call(mb, ScriptInfo.Get(mb.GetType()).OnDestroy);
                }
                Coroutines.Stop(mb, r => true);
                Coroutines.CancelInvoke(mb, null);
            }
            EngineHost.RaiseDestroying(c);
            c.m_Destroyed = true;
            s_Dead++;
        }
    }
}
