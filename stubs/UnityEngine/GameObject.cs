// Stand-in for Unity's UnityEngine.GameObject (engine stand-in).
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        // Set on a root: the scene holding it; null for a prefab template (no messages reach it).
        internal SceneData SceneData;
        private bool _activeSelf = true;

        public GameObject(string name) : this(name, Engine.ActiveScene)
        {
        }

        internal GameObject(string name, SceneData scene)
        {
            this.name = name;
            SceneData = scene;
            Components.Add(new Transform());
            Components[0].GameObjectRef = this;
            Engine.Objects.Add(this);
        }

        /// <summary>
        /// Any string is stored here; Unity throws when the tag is not defined in the tag manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is stored here, where Unity reports an error for a layer outside 0 to 31 and
        /// keeps the old one.
        /// </summary>
        public int layer { get; set; }
        public Transform transform => (Transform)Components[0];
        public GameObject gameObject => this;
        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy
        {
            get
            {
                Transform p = transform.parent;
                return _activeSelf && (p == null || p.gameObject.activeInHierarchy);
            }
        }

        internal SceneData RootScene => transform.root.gameObject.SceneData;
        internal bool IsLive => RootScene != null;

        /// <summary>
        /// A plain string comparison, so an undefined tag just gives false, where Unity also
        /// reports an error.
        /// </summary>
        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        internal void SetActiveSilently(bool value)
        {
            _activeSelf = value;
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }
            _activeSelf = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(System.Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (System.Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (t != null && !t.IsAbstract && GetComponent(t) == null)
                    {
                        AddComponent(t);
                    }
                }
            }
            Component c;
            if (type == typeof(RectTransform) || type == typeof(Transform))
            {
                if (type.IsInstanceOfType(Components[0]))
                {
                    return Components[0];
                }
                c = ((Transform)Components[0]).ToRectTransform();
                Components[0] = c;
                return c;
            }
            c = (Component)System.Activator.CreateInstance(type, true);
            c.GameObjectRef = this;
            Components.Add(c);
            Engine.Added(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in Components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }

        public Component GetComponent(System.Type type)
        {
            foreach (Component c in Components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> result = new List<T>();
            foreach (Component c in Components)
            {
                if (c is T t)
                {
                    result.Add(t);
                }
            }
            return result.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> result = new List<T>();
            Collect(transform, includeInactive, result);
            return result.ToArray();
        }

        private static void Collect<T>(Transform t, bool includeInactive, List<T> result)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy)
            {
                return;
            }
            result.AddRange(t.gameObject.GetComponents<T>());
            foreach (Transform child in t.Children.ToArray())
            {
                Collect(child, includeInactive, result);
            }
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (t.gameObject.activeInHierarchy)
                {
                    T found = t.gameObject.GetComponent<T>();
                    if (found != null && !(found is Object o && !o))
                    {
                        return found;
                    }
                }
            }
            return default(T);
        }
    }
}
