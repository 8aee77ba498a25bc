// A stand-in for Unity's scene objects: Object, GameObject, Component, Transform, MonoBehaviour.
// The scene is a flat list of the GameObjects in it; a GameObject built by Resources.Load for a
// prefab stays outside it until Instantiate puts a copy in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        public static Object Instantiate(Object original)
        {
            GameObject copy = Copy((GameObject)original);
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static GameObject Copy(GameObject original)
        {
            GameObject copy = new GameObject(original.name);
            foreach (Component component in original.components.Where(c => !(c is Transform)))
                copy.AddComponent(component.GetType());
            foreach (Transform child in original.transform.children)
                copy.transform.children.Add(Copy(child.gameObject).transform);
            return copy;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return GameObject.scene.SelectMany(g => g.components).OfType<T>().ToArray();
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        public readonly Transform transform;

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            if (inScene)
                scene.Add(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T[] GetComponentsInChildren<T>()
        {
            return components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
        }

        /// <summary>Calls the named method, with no arguments, on every component that has it.</summary>
        public void SendMessage(string methodName)
        {
            foreach (Component component in components.ToArray())
                component.CallMethod(methodName);
        }

        public static GameObject Find(string name)
        {
            return scene.FirstOrDefault(g => g.name == name);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        /// <summary>Calls the named method, with no arguments, if this component has it.</summary>
        internal void CallMethod(string methodName)
        {
            GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke(this, null);
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        internal readonly List<Transform> children = new List<Transform>();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        /// <summary>Runs the routine at once up to its first yield; the frame loop moves it on.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(routine);
            PlayerLoop.Start(coroutine);
            return coroutine;
        }
    }
}
