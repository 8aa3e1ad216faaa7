// Stand-in for UnityEngine.GameObject (Unity is not available here): components, activity, tags, layers,
// the static finders and messages. A new GameObject goes into the active scene (or the scene being built).
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Keeps a GameObject's transform, component list, active flag, tag, layer and scene, and
    /// answers component lookups, messages and name or tag finds by walking transforms through
    /// m_Parent and m_Children. The constructor adds the object to a scene's roots and creates its
    /// Transform while Engine.s_Attaching points at it.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal Transform m_Transform;
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal SceneData m_Scene;
        string m_Tag = "Untagged";
        int m_Layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(null, name, typeof(Transform)) { }

        public GameObject(string name, params Type[] components)
            : this(null, name, Array.IndexOf(components, typeof(RectTransform)) >= 0 ? typeof(RectTransform) : typeof(Transform))
        {
            foreach (Type t in components)
            {
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
            }
        }

        internal GameObject(SceneData scene, string name, Type transformType)
        {
            m_Name = name;
            m_Scene = scene ?? Scenes.CreationScene;
            m_Scene.roots.Add(this);
            GameObject prev = Engine.s_Attaching;
            Engine.s_Attaching = this;
            try { m_Transform = transformType == typeof(RectTransform) ? new RectTransform() : new Transform(); }
            finally { Engine.s_Attaching = prev; }
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            Engine.Register(m_Transform);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                {
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            Engine.RefreshTree(this);
        }

        public string tag
        {
            get { return m_Tag; }
            // A null tag becomes "Untagged", and any other string is stored as given. Unity
            // instead throws when the tag is not defined in the project, so a made-up tag works
            // here but would fail there.
            set { m_Tag = value ?? "Untagged"; }
        }

        /// <summary>
        /// Plain string equality with no check that the tag exists, whereas Unity reports an error
        /// for a tag that is not defined.
        /// </summary>
        public bool CompareTag(string tag) { return m_Tag == tag; }

        public int layer
        {
            get { return m_Layer; }
            // Any int is stored. Unity accepts only layers 0 to 31 and logs an error for any other
            // value.
            set { m_Layer = value; }
        }

        /// <summary>Editor-side flag for static batching; plain state here.</summary>
        public bool isStatic { get; set; }

        /// <summary>The scene it is in; an invalid Scene for a prefab asset.</summary>
        public Scene scene { get { return m_Scene.isPrefab ? default(Scene) : new Scene(m_Scene.handle); } }

        // ---- components ----
        public Component AddComponent(Type componentType) { return Engine.AddComponent(this, componentType); }
        public T AddComponent<T>() where T : Component { return (T)Engine.AddComponent(this, typeof(T)); }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
            {
                if (c is T) return (T)(object)c;
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        /// <summary>By the component's class name (Unity's string form).</summary>
        public Component GetComponent(string type)
        {
            foreach (Component c in m_Components)
            {
                if (c.GetType().Name == type || c.GetType().FullName == type) return c;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            Collect(this, false, true, list);
            return list.ToArray();
        }

        /// <summary>As Unity: the object itself is searched whatever its state, its children only when active
        /// (or includeInactive).</summary>
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = includeInactive || activeInHierarchy ? GetComponentsInChildren<T>(includeInactive) : GetComponents<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            if (includeInactive || activeInHierarchy) Collect(this, includeInactive, false, list);
            return list.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            T[] all = GetComponentsInParent<T>(false);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                GameObject go = t.m_GameObject;
                if (includeInactive || go.activeInHierarchy) Collect(go, false, true, list);
            }
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, bool selfOnly, List<T> list)
        {
            foreach (Component c in go.m_Components)
            {
                if (c is T) list.Add((T)(object)c);
            }
            if (selfOnly) return;
            foreach (Transform child in go.m_Transform.m_Children)
            {
                if (includeInactive || child.m_GameObject.m_ActiveSelf) Collect(child.m_GameObject, includeInactive, false, list);
            }
        }

        // ---- messages ----
        public void SendMessage(string methodName) { SendMessage(methodName, null, false, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, true, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, false, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { SendMessage(methodName, value, true, options); }

        void SendMessage(string methodName, object value, bool hasValue, SendMessageOptions options)
        {
            bool found = activeInHierarchy && Engine.SendMessage(this, methodName, value, hasValue);
            if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void BroadcastMessage(string methodName) { Broadcast(methodName, null, false, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { Broadcast(methodName, parameter, true, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { Broadcast(methodName, null, false, options); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { Broadcast(methodName, parameter, true, options); }

        void Broadcast(string methodName, object value, bool hasValue, SendMessageOptions options)
        {
            bool found = activeInHierarchy && BroadcastTo(this, methodName, value, hasValue);
            if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        static bool BroadcastTo(GameObject go, string methodName, object value, bool hasValue)
        {
            bool found = Engine.SendMessage(go, methodName, value, hasValue);
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (child.m_GameObject.m_ActiveSelf && !child.m_Destroyed) found |= BroadcastTo(child.m_GameObject, methodName, value, hasValue);
            }
            return found;
        }

        public void SendMessageUpwards(string methodName) { Upwards(methodName, null, false, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, object value) { Upwards(methodName, value, true, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, SendMessageOptions options) { Upwards(methodName, null, false, options); }
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { Upwards(methodName, value, true, options); }

        void Upwards(string methodName, object value, bool hasValue, SendMessageOptions options)
        {
            bool found = false;
            if (activeInHierarchy)
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent) found |= Engine.SendMessage(t.m_GameObject, methodName, value, hasValue);
            }
            if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessageUpwards " + methodName + " has no receiver!");
        }

        // ---- static finders ----
        /// <summary>An active GameObject by name, or by a path with '/' ("/root/child" from a root).</summary>
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            bool fromRoot = name.StartsWith("/");
            string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (GameObject go in Scenes.ActiveObjects())
            {
                if (go.m_Name != parts[0] || (fromRoot && go.m_Transform.m_Parent != null)) continue;
                if (parts.Length == 1) return go;
                Transform t = go.m_Transform.Find(parts[1]);
                if (t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            foreach (GameObject go in Scenes.ActiveObjects())
            {
                if (go.m_Tag == tag) return go;
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in Scenes.ActiveObjects())
            {
                if (go.m_Tag == tag) list.Add(go);
            }
            return list.ToArray();
        }

        /// <summary>A GameObject with a MeshFilter, a MeshRenderer and a collider for the shape.</summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            GameObject go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>();
            go.AddComponent<MeshRenderer>();
            switch (type)
            {
                case PrimitiveType.Cube: go.AddComponent<BoxCollider>(); break;
                case PrimitiveType.Sphere: go.AddComponent<SphereCollider>(); break;
                default: go.AddComponent<MeshCollider>(); break; // Unity: CapsuleCollider for Capsule/Cylinder (no stand-in: unused)
            }
            return go;
        }
    }
}
