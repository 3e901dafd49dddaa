// Stand-in for UnityEngine.GameObject: components, activation and tags (tags come from the host's table).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool asset, active = true;
        internal string scene, tagName = "Untagged";
        readonly Transform t;

        public GameObject(string name)
        {
            objectName = name;
            t = new Transform { go = this };
            components.Add(t);
            Engine.Register(this);
        }

        public Transform transform { get { return t; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any int is stored here, while Unity accepts only layers 0 to 31 and reports an error for
        /// others.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (t.parentT == null || t.parentT.go.activeInHierarchy); } }

        public string tag
        {
            get { return tagName; }
            set
            {
                if (!Engine.tags.Contains(value))
                    throw new ArgumentException("Tag: " + value + " is not defined.");
                tagName = value;
            }
        }

        public bool CompareTag(string tag)
        {
            if (!Engine.tags.Contains(tag))
                Debug.LogError("Tag: " + tag + " is not defined.");
            return tagName == tag;
        }

        /// <summary>Calls OnEnable/OnDisable of the behaviours whose active state changes.</summary>
        public void SetActive(bool value)
        {
            if (value != active && !destroyed)
                Engine.ChangeState(Engine.Behaviours(this), () => active = value);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType) { return Engine.AddComponent(this, componentType); }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T found)
                    return found;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            return components.Find(type.IsInstanceOfType);
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
                if (c is T found)
                    list.Add(found);
            return list.ToArray();
        }

        /// <summary>This object's component, else the nearest parent's; inactive objects are skipped.</summary>
        public T GetComponentInParent<T>()
        {
            for (Transform p = t; p != null; p = p.parentT)
                if (p.go.activeInHierarchy)
                {
                    T found = p.go.GetComponent<T>();
                    if (found != null)
                        return found;
                }
            return default(T);
        }

        /// <summary>This object's and its descendants' components, depth first; inactive objects are skipped.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            List<T> list = new List<T>();
            GetComponentsInChildren(list);
            return list.ToArray();
        }

        public void GetComponentsInChildren<T>(List<T> results)
        {
            results.Clear();
            Collect(this, results);
        }

        static void Collect<T>(GameObject go, List<T> results)
        {
            if (!go.activeInHierarchy)
                return;
            results.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.t.children)
                Collect(child.go, results);
        }
    }
}
