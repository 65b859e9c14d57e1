// Stand-in for UnityEngine's GameObject (Unity engine): name, tag, layer, activity, components and Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal List<Component> components = new List<Component>();
        internal bool active = true;
        // Out of the world: a prefab registered by the host (or part of one).
        internal bool asset;
        // Root kept across scene loads (DontDestroyOnLoad).
        internal bool kept;

        public GameObject(string name) : this(name, false, new Transform())
        {
        }

        internal GameObject(string name, bool asset, Transform t)
        {
            this.name = name;
            this.asset = asset;
            t.go = this;
            components.Add(t);
            Host.objects.Add(this);
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform p = transform.parent;
                return active && (p == null || p.gameObject.activeInHierarchy);
            }
        }

        // In the world (not part of an asset) and not destroyed.
        internal bool InWorld
        {
            get
            {
                Transform t = transform;
                while (t.parent != null)
                {
                    t = t.parent;
                }
                return !destroyed && !t.gameObject.asset;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            active = value;
            Host.RefreshTree(this);
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return SwapTransform(type);
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            if (c is Behaviour)
            {
                Host.Refresh((Behaviour)c);
            }
            return c;
        }

        // AddComponent<RectTransform>() replaces the plain Transform, keeping its place and values.
        Component SwapTransform(Type type)
        {
            Transform old = transform;
            if (type.IsInstanceOfType(old))
            {
                return old;
            }
            Transform t = (Transform)Activator.CreateInstance(type, true);
            t.go = this;
            t.localPosition = old.localPosition;
            t.localRotation = old.localRotation;
            t.localScale = old.localScale;
            t.parentT = old.parentT;
            t.children = old.children;
            foreach (Transform child in t.children)
            {
                child.parentT = t;
            }
            if (t.parentT != null)
            {
                t.parentT.children[t.parentT.children.IndexOf(old)] = t;
            }
            components[0] = t;
            old.destroyed = true;
            return t;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        internal T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components)
            {
                if (c is T)
                {
                    found.Add((T)(object)c);
                }
            }
            return found.ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            CollectInChildren(this, includeInactive, found);
            return found.ToArray();
        }

        static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            found.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform.children)
            {
                CollectInChildren(child.gameObject, includeInactive, found);
            }
        }

        internal T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null)
                {
                    return c;
                }
            }
            return default(T);
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Host.WorldSnapshot())
            {
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }
    }
}
