// Stand-in for UnityEngine.Resources (Unity is not available here): Load returns what the host registered with
// EngineHost.RegisterResource under that path (the factory runs once; the result is kept until EngineHost.Reset).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Func<Object>> s_Factories = new Dictionary<string, Func<Object>>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        internal static void Clear()
        {
            s_Factories.Clear();
            s_Loaded.Clear();
        }

        public static Object Load(string path)
        {
            Object obj;
            if (s_Loaded.TryGetValue(path, out obj)) return obj;
            Func<Object> create;
            if (!s_Factories.TryGetValue(path, out create)) return null;
            obj = create();
            s_Loaded[path] = obj;
            return obj;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object obj = Load(path);
            return systemTypeInstance.IsInstanceOfType(obj) ? obj : null;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }

        /// <summary>Completes on the next frame; asset is null for an unknown path.</summary>
        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            return new ResourceRequest(Load(path, type));
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        readonly Object m_Asset;

        internal ResourceRequest(Object asset) { m_Asset = asset; }

        public Object asset { get { return m_Asset; } }

        internal override bool IsDone() { return Time.frameCount > m_Frame; }
    }
}
