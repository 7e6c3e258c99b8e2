// Stand-in for the Unity engine (stubs/): not Unity, and it draws nothing. Objects, GameObjects,
// components and behaviours, with the lifecycle that the scripts in src/ rest on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // A destroyed object is false and == null, as in Unity.
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => a ? (object)a == b : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj)
        {
            // Only GameObjects are queued, so destroying a component, such as a behaviour or a
            // collider, does nothing in this stub, unlike Unity, which removes that component at
            // the end of the frame.
            if (obj is GameObject go) Host.doomed.Add(go);
        }

        /// <summary>
        /// Empty in this stub; Unity keeps the target alive when another scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Host.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            Transform t = Root(original).transform;
            return Clone(original, null, false, t.position, t.rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Clone(original, null, false, position, rotation);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Instantiate(original, parent, false);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            Transform t = Root(original).transform;
            return worldPositionStays ? Clone(original, parent, false, t.position, t.rotation) : Clone(original, parent, true, t.localPosition, t.localRotation);
        }

        static GameObject Root(Object o) => o as GameObject ?? ((Component)o).gameObject;

        static T Clone<T>(T original, Transform parent, bool local, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = Root(original);
            var map = new Dictionary<Object, Object>();
            GameObject copy = Copy(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map)
            {
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            }
            copy.transform.SetParent(parent, false);
            if (local)
            {
                copy.transform.localPosition = position;
                copy.transform.localRotation = rotation;
            }
            else
            {
                copy.transform.position = position;
                copy.transform.rotation = rotation;
            }
            copy.SetActive(source.activeSelf);
            return (T)map[original];
        }

        // Builds the copy inactive, so that nothing wakes before its fields are set.
        static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, false);
            copy.tag = source.tag;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components.Skip(1))
            {
                map[c] = copy.Attach(c.GetType());
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = Copy(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform, false);
                childCopy.activeSelf = child.gameObject.activeSelf;
            }
            return copy;
        }

        // Copies what Unity serializes: public or [SerializeField] fields, not static, readonly or
        // delegates. References into the copied hierarchy point to their copies.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        // Only Object references and Object[] arrays are remapped. A List, a
                        // serializable class instance or any other reference value is shared with
                        // the original here, whereas Unity's Instantiate gives the copy its own
                        // serialized data and remaps references inside lists too.
                        f.SetValue(to, Remap(f.GetValue(from), map));
                    }
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out Object copy)) return copy;
            if (value is Object[] array)
            {
                var result = (Object[])array.Clone();
                for (int i = 0; i < result.Length; i++) result[i] = (Object)Remap(array[i], map);
                return result;
            }
            return value;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public bool activeSelf { get; internal set; }

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool active)
        {
            this.name = name;
            activeSelf = active;
            Attach(typeof(Transform));
            Host.objects.Add(this);
        }

        public GameObject gameObject => this;
        public Transform transform => (Transform)components[0];
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            // Deactivating sends nothing in this stub, unlike Unity, which calls OnDisable on the
            // object's enabled behaviours.
            if (value) Host.Wake(this);
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component
        {
            Component c = Attach(typeof(T));
            Host.Wake(this);
            return (T)c;
        }

        internal Component Attach(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            return c;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool awake, started;

        public void StartCoroutine(System.Collections.IEnumerator routine) => Host.StartCoroutine(this, routine);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class TextAsset : Object { }

    public class SerializeField : Attribute { }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName;
    }
}
