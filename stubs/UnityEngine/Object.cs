// Stand-in for the Unity engine: UnityEngine.Object, Component, Behaviour and MonoBehaviour,
// with only the members that this project calls. Unity itself can't run here.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        // False for null and for what is destroyed, as in Unity.
        public static implicit operator bool(Object obj)
        {
            return obj != null && !obj.destroyed;
        }

        // Immediate: a GameObject goes with its children, a component alone.
        public static void Destroy(Object obj)
        {
            // Unity instead destroys at the end of the current frame; here the object is gone at
            // once.
            if (obj is GameObject gameObject)
            {
                gameObject.DestroyTree();
            }
            else if (obj is Component component && !(obj is Transform))
            {
                component.gameObject.RemoveComponent(component);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // The stand-in has one scene, and it is never unloaded.
        }

        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject gameObject in GameObject.scene.ToArray())
            {
                if (!includeInactive && !gameObject.activeInHierarchy)
                {
                    continue;
                }
                if (gameObject is T t)
                {
                    found.Add(t);
                }
                foreach (Component component in gameObject.components)
                {
                    if (component is T c)
                    {
                        found.Add(c);
                    }
                }
            }
            return found.ToArray();
        }

        // Copies a GameObject's name, layer, tag and local pose; the stand-in's prefabs carry no components.
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject;
            GameObject copy = new GameObject(source.name + "(Clone)") { layer = source.layer, tag = source.tag };
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            return copy as T;
        }
    }

    public class Component : Object
    {
        private GameObject owner;

        // As in Unity, a destroyed component no longer reaches its GameObject.
        public GameObject gameObject
        {
            get => destroyed ? throw new MissingReferenceException(GetType().Name + " has been destroyed") : owner;
            internal set => owner = value;
        }

        public Transform transform { get => gameObject.transform; }

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }
    }

    public class MissingReferenceException : System.Exception
    {
        public MissingReferenceException(string message) : base(message)
        {
        }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (value != isEnabled)
                {
                    isEnabled = value;
                    if (gameObject.activeInHierarchy)
                    {
                        Send(value ? "OnEnable" : "OnDisable");
                    }
                }
            }
        }

        public bool isActiveAndEnabled { get => !destroyed && isEnabled && gameObject.activeInHierarchy; }

        // A message, as Unity sends it: found by name on the script, private methods too.
        // What it throws is logged, and the frame goes on.
        internal void Send(string message, params object[] args)
        {
            MethodInfo method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(this, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
    }
}
