// A plain stand-in for the Unity engine (not Unity itself): objects, components and cloning, with
// only the members that the scripts in src/ and the example use.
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

        public static GameObject Instantiate(GameObject original) =>
            Instantiate(original, original.transform.position, original.transform.rotation);

        // The stand-in keeps no hierarchy: parent is taken and not used.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            var copy = new GameObject(original.name + "(Clone)");
            copy.SetActive(original.activeSelf);
            var map = new Dictionary<object, object> { [original] = copy };
            foreach (var c in original.components) map[c] = c.MemberwiseClone();
            copy.components.Clear();
            foreach (var c in original.components)
            {
                var d = (Component)map[c];
                for (var type = c.GetType(); type != typeof(Object); type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        field.SetValue(d, Copy(field.GetValue(c), map));
                copy.components.Add(d);
            }
            copy.transform.SetPositionAndRotation(position, rotation);
            return copy;
        }

        // A reference to the original or its components points at the clone's; arrays and
        // dictionaries are copied, so clones share no mutable state.
        static object Copy(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (map.TryGetValue(value, out var mapped)) return mapped;
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Copy(array.GetValue(i), map), i);
                return copy;
            }
            return value is IDictionary ? Activator.CreateInstance(value.GetType(), value) : value;
        }

        public static void Destroy(Object obj, float t = 0f) => Host.Destroy(obj, t);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, destroyed;
        readonly bool asset;

        // An asset (a prefab) is kept out of the scene: it never runs nor collides; its clones do.
        public GameObject(string name, bool asset = false)
        {
            this.name = name;
            this.asset = asset;
            AddComponent<Transform>();
            if (!asset) Host.objects.Add(this);
        }

        internal bool Live => active && !destroyed && !asset;
        public bool activeSelf => active;
        public Transform transform => GetComponent<Transform>();
        public void SetActive(bool value) => active = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation;

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }
    }
}
