// Stand-in for UnityEngine's Object (Unity engine): name, null checks that see destroyed objects as null, Instantiate, Destroy and Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        int id = --nextId;
        string ownName = "";
        internal bool destroyed;

        public virtual string name
        {
            get { return ownName; }
            set { ownName = value; }
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        public override bool Equals(object other)
        {
            return this == (other as Object);
        }

        public override int GetHashCode()
        {
            return id;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return (object)o != null && !o.destroyed;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent);
        }

        public static void Destroy(Object obj, float t = 0)
        {
            if ((object)obj != null)
            {
                Host.destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (target is Component)
            {
                go = ((Component)target).gameObject;
            }
            if (go != null)
            {
                // A child object marks its whole root as kept here. Unity keeps objects this way
                // only when they are root objects, and for a child it just logs a warning.
                go.transform.root.gameObject.kept = true;
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }

        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object
        {
            Object[] all = FindObjectsOfType(typeof(T), includeInactive);
            T[] result = new T[all.Length];
            Array.Copy(all, result, all.Length);
            return result;
        }

        public static Object[] FindObjectsOfType(Type type, bool includeInactive = false)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in Host.WorldSnapshot())
            {
                if (!includeInactive && !go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    found.Add(go);
                }
                foreach (Component c in go.components)
                {
                    if (type.IsInstanceOfType(c))
                    {
                        found.Add(c);
                    }
                }
            }
            return found.ToArray();
        }
    }

    // Instantiate's copy: the whole GameObject with children and components; references into the copied
    // hierarchy point at the copy's own parts, lists and arrays are new, plain [Serializable] objects are copied.
    static class Cloner
    {
        internal static Object Clone(Object original, Transform parent)
        {
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (!(original is GameObject) && !(original is Component))
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject source = original is GameObject ? (GameObject)original : ((Component)original).gameObject;
            GameObject root = CopyTree(source, map);
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            root.name = source.name + "(Clone)";
            Transform t = root.transform;
            if (parent != null)
            {
                t.parentT = parent;
                parent.children.Add(t);
            }
            else
            {
                t.position = source.transform.position;
                t.rotation = source.transform.rotation;
            }
            Host.RefreshTree(root);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            Transform st = source.transform;
            Transform t = (Transform)Activator.CreateInstance(st.GetType(), true);
            t.localPosition = st.localPosition;
            t.localRotation = st.localRotation;
            t.localScale = st.localScale;
            GameObject go = new GameObject(source.name, false, t);
            go.tag = source.tag;
            go.layer = source.layer;
            go.active = source.active;
            map[source] = go;
            map[st] = t;
            foreach (Component c in source.components)
            {
                if (c != st)
                {
                    Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    copy.go = go;
                    go.components.Add(copy);
                    map[c] = copy;
                    if (c is Behaviour)
                    {
                        ((Behaviour)copy).enabledFlag = ((Behaviour)c).enabledFlag;
                    }
                }
            }
            foreach (Transform child in st.children)
            {
                Transform ct = CopyTree(child.gameObject, map).transform;
                ct.parentT = t;
                t.children.Add(ct);
            }
            return go;
        }

        // Every field but the engine's own bookkeeping in Object, Component, Behaviour, MonoBehaviour and Transform.
        static void CopyFields(object source, object copy, Dictionary<object, object> map)
        {
            // Every instance field is copied here, including private ones without
            // [SerializeField], dictionaries and delegates. Unity's Instantiate carries over only
            // serialized fields, so in Unity the other fields of a clone keep the values its
            // constructor and field initializers give.
            for (Type t = source.GetType(); t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    f.SetValue(copy, CopyValue(f.GetValue(source), map));
                }
            }
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            object copy;
            if (value == null || value is string || value.GetType().IsValueType || value is Delegate)
            {
                return value;
            }
            if (map.TryGetValue(value, out copy))
            {
                return copy;
            }
            Type type = value.GetType();
            if (value is Object)
            {
                return value;
            }
            if (value is Array)
            {
                Array a = (Array)value;
                Array n = Array.CreateInstance(type.GetElementType(), a.Length);
                map[value] = n;
                for (int i = 0; i < a.Length; i++)
                {
                    n.SetValue(CopyValue(a.GetValue(i), map), i);
                }
                return n;
            }
            if (value is IList && type.IsGenericType)
            {
                IList n = (IList)Activator.CreateInstance(type);
                map[value] = n;
                foreach (object e in (IList)value)
                {
                    n.Add(CopyValue(e, map));
                }
                return n;
            }
            if (value is IDictionary && type.IsGenericType)
            {
                IDictionary n = (IDictionary)Activator.CreateInstance(type);
                map[value] = n;
                foreach (DictionaryEntry e in (IDictionary)value)
                {
                    n[e.Key] = CopyValue(e.Value, map);
                }
                return n;
            }
            // A [Serializable] object is copied here with its own runtime type. Unity serializes
            // such a field by its declared type unless the field is marked [SerializeReference].
            if (type.IsDefined(typeof(SerializableAttribute), false) && (type.Namespace == null || !type.Namespace.StartsWith("System")))
            {
                copy = RuntimeHelpers.GetUninitializedObject(type);
                map[value] = copy;
                CopyFields(value, copy, map);
                return copy;
            }
            return value;
        }
    }
}
