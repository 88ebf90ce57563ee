// Stand-in for the Unity engine's player loop. This is the host's side of the stand-in: it
// registers scene builders, marks prefabs, steps frames in simulated time, wakes and updates
// components by their message names, copies objects for Instantiate and loads scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<Object> s_destroyQueue = new List<Object>();
        static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, MethodInfo> s_messages = new Dictionary<string, MethodInfo>();
        static int s_suspendWake;
        internal static string s_pendingLevel;

        /// <summary>Where Debug.Log and the other printing calls write.</summary>
        public static TextWriter Out = Console.Out;

        public static void RegisterScene(string name, Action build) { s_scenes[name] = build; }

        /// <summary>Builds a prefab: the objects made in build are assets, never found, updated or woken.</summary>
        public static GameObject MakePrefab(Func<GameObject> build)
        {
            s_suspendWake++;
            GameObject root;
            try { root = build(); } finally { s_suspendWake--; }
            MarkPrefab(root);
            return root;
        }

        static void MarkPrefab(GameObject go)
        {
            go.m_isPrefab = true;
            s_objects.Remove(go);
            foreach (Transform child in go.transform.m_children) MarkPrefab(child.gameObject);
        }

        /// <summary>Clears every object and the clocks, as a fresh start of the player.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_objects.ToArray()) DestroyNow(go);
            s_objects.Clear();
            s_destroyQueue.Clear();
            s_pendingLevel = null;
            Application.s_loadedLevelName = "";
            Time.Reset();
            Input.EndFrame();
            Random.InitState(0);
        }

        /// <summary>Loads a scene at once, as the player loads its first scene.</summary>
        public static void LoadScene(string name)
        {
            foreach (GameObject go in s_objects.ToArray())
                if (go.transform.m_parent == null && !go.m_keep) DestroyNow(go);
            Action build;
            if (!s_scenes.TryGetValue(name, out build))
                throw new InvalidOperationException("No scene is registered under the name '" + name + "'");
            Application.s_loadedLevelName = name;
            Time.s_timeSinceLevelLoad = 0;
            s_suspendWake++;
            try { build(); } finally { s_suspendWake--; }
            foreach (GameObject go in s_objects.ToArray()) Wake(go);
        }

        /// <summary>Runs one frame: Start, FixedUpdate and physics, Update, LateUpdate, gizmos, then destroys and loads.</summary>
        public static void Step()
        {
            Time.Advance();
            Broadcast("Start");
            while (Time.s_fixedTime + Time.fixedDeltaTime <= Time.s_time)
            {
                Time.s_inFixed = true;
                Broadcast("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                Time.s_fixedTime += Time.fixedDeltaTime;
                Time.s_inFixed = false;
            }
            Broadcast("Update");
            Broadcast("LateUpdate");
            Gizmos.s_lines.Clear();
            Broadcast("OnDrawGizmos");
            foreach (GameObject go in s_objects.ToArray())
                foreach (Component c in go.m_components.ToArray())
                    if (c is IPlaying && go.activeInHierarchy) ((IPlaying)c).Advance(Time.deltaTime);
            EndFrame();
        }

        static void EndFrame()
        {
            foreach (Object obj in s_destroyQueue.ToArray()) DestroyNow(obj);
            s_destroyQueue.Clear();
            Input.EndFrame();
            if (s_pendingLevel != null)
            {
                string name = s_pendingLevel;
                s_pendingLevel = null;
                LoadScene(name);
            }
        }

        /// <summary>The app goes to the background (true) or comes back; as the mobile players do, the prefs are written when it goes.</summary>
        public static void Pause(bool paused)
        {
            Broadcast("OnApplicationPause", paused);
            if (paused) PlayerPrefs.Save();
        }

        public static void Quit()
        {
            Broadcast("OnApplicationQuit");
            PlayerPrefs.Save();
        }

        static void Broadcast(string message, params object[] args)
        {
            foreach (GameObject go in s_objects.ToArray())
                foreach (Component c in go.m_components.ToArray())
                {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b == null || !b.m_awoken || !b.enabled || !go.activeInHierarchy || b.m_destroyed) continue;
                    if (!b.m_started)
                    {
                        b.m_started = true;
                        Call(b, "Start");
                    }
                    if (message != "Start") Call(b, message, args);
                }
        }

        /// <summary>Sends a message to every script on the object, enabled or not, as Unity sends collision messages.</summary>
        internal static void SendMessage(GameObject go, string message, params object[] args)
        {
            foreach (Component c in go.m_components.ToArray())
                if (c is MonoBehaviour && !c.m_destroyed) Call(c, message, args);
        }

        static void Call(Component c, string message, params object[] args)
        {
            MethodInfo m = Find(c.GetType(), message, args.Length);
            if (m == null) return;
            try { m.Invoke(c, args); }
            catch (TargetInvocationException e) { Debug.Log(e.InnerException); }
        }

        static MethodInfo Find(Type type, string message, int argCount)
        {
            string key = type.FullName + "." + message;
            MethodInfo m;
            if (s_messages.TryGetValue(key, out m)) return m;
            for (Type t = type; m == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (candidate.Name == message && candidate.GetParameters().Length == argCount) { m = candidate; break; }
            s_messages[key] = m;
            return m;
        }

        /// <summary>Calls Awake on the components of the object and its children that came alive.</summary>
        internal static void Wake(GameObject go)
        {
            if (s_suspendWake > 0 || go.m_isPrefab || go.m_destroyed || !go.activeInHierarchy) return;
            foreach (Component c in go.m_components.ToArray())
                if (!c.m_awoken && !c.m_destroyed)
                {
                    c.m_awoken = true;
                    if (c is MonoBehaviour) Call(c, "Awake");
                }
            foreach (Transform child in go.transform.m_children.ToArray()) Wake(child.gameObject);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                foreach (Transform child in go.transform.m_children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.m_components.ToArray()) DestroyNow(c);
                if (go.transform.m_parent != null) go.transform.m_parent.m_children.Remove(go.transform);
                s_objects.Remove(go);
                go.m_destroyed = true;
                return;
            }
            Component comp = (Component)obj;
            if (comp is MonoBehaviour && comp.m_awoken) Call(comp, "OnDestroy");
            comp.m_destroyed = true;
            comp.m_gameObject.m_components.Remove(comp);
        }

        /// <summary>Copies an object with its children and components into the scene, as Instantiate does.</summary>
        internal static GameObject Clone(GameObject source)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            s_suspendWake++;
            GameObject copy;
            try
            {
                copy = CopyTree(source, null, map);
                foreach (KeyValuePair<Object, Object> pair in map)
                    if (pair.Key is Component) CopyFields((Component)pair.Key, (Component)pair.Value, map);
            }
            finally { s_suspendWake--; }
            copy.name = source.name + "(Clone)";
            copy.transform.m_localPosition = source.transform.position;
            copy.transform.m_localRotation = source.transform.rotation;
            Wake(copy);
            return copy;
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.m_activeSelf = source.m_activeSelf;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.m_parent = parent;
            if (parent != null) parent.m_children.Add(copy.transform);
            copy.transform.m_localPosition = source.transform.m_localPosition;
            copy.transform.m_localRotation = source.transform.m_localRotation;
            copy.transform.m_localScale = source.transform.m_localScale;
            foreach (Component c in source.m_components)
            {
                if (c is Transform) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.m_gameObject = copy;
                copy.m_components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.m_children) CopyTree(child.gameObject, copy.transform, map);
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Transform) return;
            bool engine = from.GetType().Assembly == typeof(Engine).Assembly;
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly) continue;
                    if (!engine && (!f.IsPublic || !Serialized(f.FieldType))) continue;
                    f.SetValue(to, MapValue(f.GetValue(from), map));
                }
        }

        /// <summary>What Unity would keep of a script's public field: values, engine objects, and arrays or lists of those.</summary>
        static bool Serialized(Type t)
        {
            if (t.IsArray) return Serialized(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serialized(t.GetGenericArguments()[0]);
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t);
        }

        static object MapValue(object value, Dictionary<Object, Object> map)
        {
            Object obj = value as Object;
            if ((object)obj != null) { Object mapped; return map.TryGetValue(obj, out mapped) ? mapped : obj; }
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(MapValue(array.GetValue(i), map), i);
                return copy;
            }
            IList list = value as IList;
            if (list != null && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(MapValue(item, map));
                return copy;
            }
            return value;
        }

        // Host input, screen and platform.
        public static void SetScreen(int width, int height) { Screen.s_width = width; Screen.s_height = height; }
        public static void SetPlatform(RuntimePlatform platform) { Application.s_platform = platform; }
        public static void SetMouse(Vector3 position, bool down, bool up)
        {
            Input.s_mousePosition = position;
            Input.s_mouseDown = down;
            Input.s_mouseUp = up;
        }
        public static void SetTouches(params Touch[] touches) { Input.s_touches = touches; }
        public static void SetKey(KeyCode key, bool held, bool down)
        {
            if (held) Input.s_keysHeld.Add(key); else Input.s_keysHeld.Remove(key);
            if (down) Input.s_keysDown.Add(key);
        }
        public static void SetScroll(float delta) { Input.s_scroll = delta; }
        public static void SetPrefsFile(string path) { PlayerPrefs.Load(path); }
    }

    /// <summary>Engine parts that play for a while in simulated time: sound, animation, particles.</summary>
    internal interface IPlaying
    {
        void Advance(float deltaTime);
    }
}
