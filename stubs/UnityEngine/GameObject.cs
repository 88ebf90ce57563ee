// Stand-in for the Unity engine: a scene object holding its components, its tag, layer and
// active flag. An object made while a prefab is built (Engine.MarkPrefab) is an asset only.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true, m_keep, m_isPrefab;
        Transform m_transform;

        public string tag = "Untagged";
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            Engine.s_objects.Add(this);
            m_transform = new Transform();
            m_transform.m_gameObject = this;
            m_transform.m_awoken = true;
            m_components.Add(m_transform);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return m_transform; } }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }

        internal bool activeInHierarchy
        {
            get { return m_activeSelf && (m_transform.parent == null || m_transform.parent.gameObject.activeInHierarchy); }
        }

        [Obsolete("use SetActive")]
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        public void SetActive(bool value)
        {
            m_activeSelf = value;
            if (value) Engine.Wake(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        internal Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(req.m_type) == null) AddComponent(req.m_type);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_gameObject = this;
            m_components.Add(c);
            Engine.Wake(this);
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
                if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

        internal T[] GetComponents<T>() where T : Component
        {
            List<T> found = new List<T>();
            foreach (Component c in m_components)
                if (!c.m_destroyed && c is T) found.Add((T)c);
            return found.ToArray();
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // An unknown tag just finds nothing here, unlike Unity, which throws for a tag that is
            // not defined.
            return Engine.s_objects.FindAll(go => !go.m_destroyed && go.tag == tag && go.activeInHierarchy).ToArray();
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>
        /// Does nothing: the object is not posed, while Unity samples the clip at the given time
        /// and applies it to the object.
        /// </summary>
        public void SampleAnimation(AnimationClip animation, float time) { }
    }
}
