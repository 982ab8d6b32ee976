// Stand-in for the Unity engine (Unity is not to be had here): the scene objects that src/ calls, plus the
// hooks that the example host needs to play the engine's part.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        static readonly List<Object> destroyed = new List<Object>();

        /// <summary>
        /// Copies the whole tree of the original's GameObject with its components and their field values;
        /// references into the tree lead to the copies, and every UnityEvent starts empty.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject root = original as GameObject ?? (original as Component).gameObject;
            var copies = new Dictionary<Object, Object>();
            root.CopyTree(copies).name = root.name + "(Clone)";
            foreach (Object copy in copies.Values)
                for (var type = copy.GetType(); type != typeof(Object); type = type.BaseType)
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = field.GetValue(copy);
                        if (value is UnityEvent) field.SetValue(copy, new UnityEvent());
                        else if (value is Object o && copies.TryGetValue(o, out Object mapped)) field.SetValue(copy, mapped);
                    }
            return (T)copies[original];
        }

        /// <summary>
        /// Takes effect at the end of the frame, when the host calls DestroyPending.
        /// </summary>
        public static void Destroy(Object obj)
        {
            destroyed.Add(obj);
        }

        /// <summary>
        /// Host hook: carries out the frame's Destroy calls.
        /// </summary>
        public static void DestroyPending()
        {
            foreach (Object obj in destroyed)
                if (obj is GameObject gameObject) gameObject.transform.SetParent(null);
                else if (obj is Component component) component.gameObject.components.Remove(component);
            destroyed.Clear();
        }

        internal Object Copy()
        {
            return (Object)MemberwiseClone();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour { }

    public class ScriptableObject : Object { }

    public class Sprite : Object { }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public bool active => activeInHierarchy;

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        /// <summary>
        /// The first component of type T or of a type derived from it, else null.
        /// </summary>
        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(System.Type type)
        {
            var component = (Component)System.Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        internal GameObject CopyTree(Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(name) { activeSelf = activeSelf };
            copies[this] = copy;
            copies[transform] = copy.transform;
            foreach (Component component in components.Skip(1))
            {
                var clone = (Component)component.Copy();
                copy.components.Add(clone);
                copies[component] = clone;
            }
            foreach (Transform child in transform.children)
                child.gameObject.CopyTree(copies).transform.SetParent(copy.transform);
            return copy;
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>
        /// Moves this object from its old parent to the end of the new parent's children.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }
    }
}
