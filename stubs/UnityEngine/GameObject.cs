// Stand-in for the Unity engine: UnityEngine.GameObject and the one scene that holds them all.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();

        public Transform transform { get; }
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy
        {
            get => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            scene.Add(this);
        }

        public void SetActive(bool value)
        {
            if (value == activeSelf)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            activeSelf = value;
            if (wasActive != activeInHierarchy)
            {
                SendActivation(value);
            }
        }

        private void SendActivation(bool active)
        {
            foreach (Component component in components.ToArray())
            {
                if (component is Behaviour behaviour && behaviour.enabled)
                {
                    behaviour.Send(active ? "OnEnable" : "OnDisable");
                }
            }
            foreach (Transform child in transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    child.gameObject.SendActivation(active);
                }
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(require.type) == null)
                {
                    AddComponent(require.type);
                }
            }
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            // No Awake is sent here, unlike Unity, which calls Awake before OnEnable when a
            // component is added to an active object.
            if (component is Behaviour behaviour && activeInHierarchy)
            {
                behaviour.Send("OnEnable");
            }
            return component;
        }

        public Component GetComponent(Type type)
        {
            return components.Find(type.IsInstanceOfType);
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default;
        }

        // As in Unity, inactive objects are left out.
        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            CollectInChildren(found);
            return found.ToArray();
        }

        private void CollectInChildren<T>(List<T> found)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            foreach (Component component in components)
            {
                if (component is T t)
                {
                    found.Add(t);
                }
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.CollectInChildren(found);
            }
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that is not defined gives an empty array in this stub, unlike Unity, which
            // throws.
            return scene.FindAll(gameObject => gameObject.tag == tag && gameObject.activeInHierarchy).ToArray();
        }

        /// <summary>
        /// No OnDestroy is sent to the components, unlike Unity, which calls it on each behaviour
        /// of a destroyed object.
        /// </summary>
        internal void DestroyTree()
        {
            if (destroyed)
            {
                return;
            }
            if (activeInHierarchy)
            {
                SendActivation(false);
            }
            transform.parent?.children.Remove(transform);
            MarkDestroyed();
        }

        private void MarkDestroyed()
        {
            destroyed = true;
            scene.Remove(this);
            foreach (Component component in components)
            {
                component.destroyed = true;
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.MarkDestroyed();
            }
        }

        /// <summary>
        /// No OnDestroy is sent here either, unlike Unity when a component is destroyed.
        /// </summary>
        internal void RemoveComponent(Component component)
        {
            if (component.destroyed)
            {
                return;
            }
            if (component is Behaviour behaviour && behaviour.isActiveAndEnabled)
            {
                behaviour.Send("OnDisable");
            }
            component.destroyed = true;
            components.Remove(component);
        }
    }
}
