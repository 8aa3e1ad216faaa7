// Stand-in for UnityEngine.SceneManagement (Unity is not available here). A scene is built by the builder the
// host registered under its name (EngineHost.RegisterScene; build index = registration order), or is empty.
// LoadScene takes effect at the start of the next frame (EngineHost.Step), as in Unity; LoadSceneAsync completes on
// a later frame and waits at progress 0.9 while allowSceneActivation is false.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        readonly int m_Handle;

        internal Scene(int handle) { m_Handle = handle; }

        SceneData Data { get { return Scenes.Get(m_Handle); } }

        public int handle { get { return m_Handle; } }
        public string name { get { return Data?.name; } }
        public string path { get { return Data?.path; } }
        public int buildIndex { get { return Data != null ? Data.buildIndex : -1; } }
        public bool IsValid() { return Data != null; }

        public static bool operator ==(Scene lhs, Scene rhs) { return lhs.m_Handle == rhs.m_Handle; }
        public static bool operator !=(Scene lhs, Scene rhs) { return lhs.m_Handle != rhs.m_Handle; }
        public override bool Equals(object other) { return other is Scene && ((Scene)other).m_Handle == m_Handle; }
        public override int GetHashCode() { return m_Handle; }
    }

    public static class SceneManager
    {
        // Unity types these as UnityAction<...>; System.Action takes the same subscribers (method groups, lambdas).
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        public static Scene GetActiveScene() { return new Scene(Scenes.s_Active.handle); }

        public static Scene GetSceneByName(string name)
        {
            // Only an exact name match counts in this stub; Unity's GetSceneByName also accepts
            // the scene's path as shown in the build settings, without the .unity extension.
            foreach (SceneData s in Scenes.s_Loaded)
            {
                if (s.name == name) return new Scene(s.handle);
            }
            return default(Scene);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { Scenes.QueueLoad(sceneName, mode, false); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) { Scenes.QueueLoad(Scenes.NameAt(sceneBuildIndex), mode, false); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { return Scenes.QueueLoad(sceneName, mode, true); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) { return Scenes.QueueLoad(Scenes.NameAt(sceneBuildIndex), mode, true); }

        public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(GetSceneByName(sceneName)); }
        public static AsyncOperation UnloadSceneAsync(Scene scene) { return Scenes.QueueUnload(Scenes.Get(scene.handle)); }

        internal static void RaiseLoaded(Scene s, LoadSceneMode mode) { sceneLoaded?.Invoke(s, mode); }
        internal static void RaiseUnloaded(Scene s) { sceneUnloaded?.Invoke(s); }
        internal static void RaiseActiveChanged(Scene from, Scene to) { activeSceneChanged?.Invoke(from, to); }

        internal static void ClearEvents()
        {
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
        }
    }
}

namespace UnityEngine
{
    using UnityEngine.SceneManagement;

    internal sealed class SceneData
    {
        internal int handle;
        internal string name, path;
        internal int buildIndex = -1;
        internal bool loaded, building, isPrefab, isDontDestroy;
        internal readonly List<GameObject> roots = new List<GameObject>();

        /// <summary>Objects here get messages: a loaded scene (or DontDestroyOnLoad) whose builder has returned.</summary>
        internal bool IsLive { get { return !isPrefab && !building && (loaded || isDontDestroy); } }
    }

    /// <summary>The scenes: loaded ones, the DontDestroyOnLoad scene, the prefab assets' place, pending loads.</summary>
    internal static class Scenes
    {
        sealed class Pending
        {
            public AsyncOperation op;
            public SceneData scene;
            public LoadSceneMode mode;
            public bool async, unload, now;
        }

        static bool s_Processing;

        static int s_NextHandle;
        static readonly Dictionary<int, SceneData> s_ByHandle = new Dictionary<int, SceneData>();
        internal static readonly List<SceneData> s_Loaded = new List<SceneData>();
        internal static SceneData s_Active, s_DontDestroy, s_Prefabs, s_Building;
        /// <summary>While a builder runs, GameObjects with a higher id (made by it) stay asleep, wherever they are.</summary>
        internal static int s_BuildFirstId;
        static readonly List<string> s_BuildNames = new List<string>();
        static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
        static readonly List<Pending> s_Pending = new List<Pending>();

        static Scenes() { Init(); }

        /// <summary>Fresh state: an empty untitled active scene, no registered builders.</summary>
        internal static void Init()
        {
            s_ByHandle.Clear();
            s_Loaded.Clear();
            s_BuildNames.Clear();
            s_Builders.Clear();
            s_Pending.Clear();
            s_Building = null;
            s_DontDestroy = New("DontDestroyOnLoad", -1);
            s_DontDestroy.isDontDestroy = true;
            s_Prefabs = new SceneData { isPrefab = true };
            s_Active = New("", -1);
            s_Active.loaded = true;
            s_Loaded.Add(s_Active);
        }

        static SceneData New(string name, int buildIndex)
        {
            // The path is always "Assets/<name>.unity" in this stub, whereas Unity reports the
            // scene asset's real path, which may lie in a subfolder.
            SceneData s = new SceneData { handle = ++s_NextHandle, name = name, buildIndex = buildIndex, path = name.Length > 0 ? "Assets/" + name + ".unity" : "" };
            s_ByHandle[s.handle] = s;
            return s;
        }

        internal static SceneData Get(int handle)
        {
            SceneData s;
            return s_ByHandle.TryGetValue(handle, out s) ? s : null;
        }

        internal static SceneData CreationScene { get { return s_Building ?? s_Active; } }

        internal static void Register(string name, Action build)
        {
            if (!s_Builders.ContainsKey(name)) s_BuildNames.Add(name);
            s_Builders[name] = build;
        }

        internal static string NameAt(int buildIndex)
        {
            if (buildIndex >= 0 && buildIndex < s_BuildNames.Count) return s_BuildNames[buildIndex];
            Debug.LogError("Cannot load scene: Invalid scene build index " + buildIndex);
            return null;
        }

        /// <summary>Active GameObjects of the loaded scenes and DontDestroyOnLoad, parents before children.</summary>
        internal static IEnumerable<GameObject> ActiveObjects()
        {
            List<SceneData> scenes = new List<SceneData>(s_Loaded);
            scenes.Add(s_DontDestroy);
            Stack<GameObject> stack = new Stack<GameObject>();
            foreach (SceneData s in scenes)
            {
                for (int i = s.roots.Count - 1; i >= 0; i--) stack.Push(s.roots[i]);
                while (stack.Count > 0)
                {
                    GameObject go = stack.Pop();
                    if (!go.m_ActiveSelf || go.m_Destroyed) continue;
                    yield return go;
                    List<Transform> children = go.m_Transform.m_Children;
                    for (int i = children.Count - 1; i >= 0; i--) stack.Push(children[i].m_GameObject);
                }
            }
        }

        static void CollectAll(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform child in go.m_Transform.m_Children) CollectAll(child.m_GameObject, all);
        }

        internal static void SetSceneRecursive(GameObject go, SceneData s)
        {
            go.m_Scene = s;
            foreach (Transform child in go.m_Transform.m_Children) SetSceneRecursive(child.m_GameObject, s);
        }

        internal static void DontDestroyOnLoad(GameObject go)
        {
            if (go.m_Transform.m_Parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            if (go.m_Scene.isPrefab || go.m_Scene == s_DontDestroy) return;
            go.m_Scene.roots.Remove(go);
            SetSceneRecursive(go, s_DontDestroy);
            s_DontDestroy.roots.Add(go);
            Engine.RefreshTree(go);
        }

        internal static void SetActive(SceneData s)
        {
            if (s_Active == s) return;
            SceneData old = s_Active;
            s_Active = s;
            SceneManager.RaiseActiveChanged(new Scene(old.handle), new Scene(s.handle));
        }

        internal static AsyncOperation QueueLoad(string name, LoadSceneMode mode, bool async)
        {
            if (name == null) return null;
            // A name with no registered builder still gets a scene in this stub, loaded empty with
            // build index -1, whereas Unity logs an error that the scene is not in the build
            // settings and loads nothing.
            SceneData s = New(name, s_BuildNames.IndexOf(name));
            s_Loaded.Add(s);
            // A LoadScene asked for by a scene that is loading now (its Awake) joins the same load pass.
            Pending p = new Pending { op = new AsyncOperation(), scene = s, mode = mode, async = async, now = s_Processing && !async };
            s_Pending.Add(p);
            return p.op;
        }

        internal static AsyncOperation QueueUnload(SceneData s)
        {
            // Unity refuses to unload the last loaded scene and logs an error. This stub has no
            // such check, so that scene can be unloaded here and then stays the active scene,
            // since Unload finds no other loaded scene to switch to.
            if (s == null || s.isDontDestroy) return null;
            Pending p = new Pending { op = new AsyncOperation(), scene = s, async = true, unload = true };
            s_Pending.Add(p);
            return p.op;
        }

        /// <summary>At the start of a Step: runs the loads and unloads queued on earlier frames, in order.</summary>
        internal static void ProcessPending()
        {
            s_Processing = true;
            try { ProcessQueue(); }
            finally { s_Processing = false; }
        }

        static void ProcessQueue()
        {
            while (s_Pending.Count > 0)
            {
                Pending p = s_Pending[0];
                if (p.op.m_Frame >= Time.frameCount && !p.now) return;
                if (p.async && !p.unload && !p.op.allowSceneActivation)
                {
                    // The only progress value this queue sets is 0.9, while activation is held
                    // back, whereas Unity's progress rises in steps as the scene loads.
                    p.op.m_Progress = 0.9f;
                    return;
                }
                s_Pending.RemoveAt(0);
                if (p.unload) Unload(p.scene);
                else Load(p.scene, p.mode);
                p.op.m_Done = true;
            }
        }

        static void Load(SceneData s, LoadSceneMode mode)
        {
            if (!s_ByHandle.ContainsKey(s.handle)) return;
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData old in s_Loaded.ToArray())
                {
                    if (old != s && old.loaded) Unload(old);
                }
            }
            s.loaded = true;
            s.building = true;
            int firstId = Object.NextId();
            SceneData prev = s_Building;
            s_Building = s;
            s_BuildFirstId = firstId;
            Action build;
            try
            {
                if (s_Builders.TryGetValue(s.name, out build)) build();
            }
            catch (Exception e) { EngineHost.ReportException(e); }
            finally
            {
                s_Building = prev;
                s.building = false;
            }
            if (mode == LoadSceneMode.Single || !s_Active.loaded) SetActive(s);
            List<GameObject> all = new List<GameObject>();
            foreach (GameObject root in s.roots.ToArray()) CollectAll(root, all);
            foreach (GameObject root in s_DontDestroy.roots.ToArray())
            {
                if (root.m_InstanceID > firstId) CollectAll(root, all);
            }
            all.Sort((a, b) => a.m_InstanceID.CompareTo(b.m_InstanceID));
            foreach (GameObject go in all)
            {
                if (!go.m_Destroyed) Engine.RefreshComponents(go);
            }
            SceneManager.RaiseLoaded(new Scene(s.handle), mode);
        }

        static void Unload(SceneData s)
        {
            foreach (GameObject root in s.roots.ToArray()) Engine.DestroyNow(root);
            s.loaded = false;
            s_Loaded.Remove(s);
            if (s_Active == s)
            {
                SceneData next = s_Loaded.Find(x => x.loaded);
                if (next != null) SetActive(next);
            }
            SceneManager.RaiseUnloaded(new Scene(s.handle));
            s_ByHandle.Remove(s.handle);
        }
    }
}
