// Stand-in for Unity's engine: game objects, components and the UI's rect transforms, with only
// the members that this project calls.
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

        /// <summary>
        /// Releases what the object holds, such as a texture's pixels.
        /// </summary>
        public static void Destroy(Object obj) => obj.OnDestroyed();

        internal virtual void OnDestroyed()
        {
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
    }

    public class MonoBehaviour : Component
    {
        /// <summary>
        /// Runs the coroutine to its end at once: a WWW has finished its fetch when it is made, so
        /// nothing it yields needs waiting for.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            while (routine.MoveNext())
            {
            }
        }
    }

    public sealed class GameObject : Object
    {
        readonly List<Component> m_components = new List<Component>();

        /// <summary>
        /// This project is all UI, so every object carries a RectTransform as its transform.
        /// </summary>
        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<RectTransform>();
        }

        public bool activeSelf { get; private set; } = true;

        public Transform transform { get; }

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this, name = name };
            m_components.Add(component);
            return component;
        }

        public T GetComponent<T>() => m_components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => m_components.OfType<T>().ToArray();

        /// <summary>
        /// Calls the named method, public or not, on each component that has it.
        /// </summary>
        public void SendMessage(string methodName)
        {
            foreach (var component in m_components.ToArray())
            {
                component.GetType()
                    .GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)
                    ?.Invoke(component, null);
            }
        }
    }

    public class Transform : Component, IEnumerable
    {
        readonly List<Transform> m_children = new List<Transform>();

        public Transform parent { get; private set; }

        public void SetParent(Transform newParent)
        {
            parent?.m_children.Remove(this);
            parent = newParent;
            newParent?.m_children.Add(this);
        }

        /// <summary>
        /// The direct children, in the order they were parented.
        /// </summary>
        public IEnumerator GetEnumerator() => m_children.ToList().GetEnumerator();
    }

    /// <summary>
    /// Starts as Unity's does: 100 by 100, anchored and pivoted at the parent's centre.
    /// </summary>
    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 anchorMin { get; set; } = new Vector2(.5f, .5f);
        public Vector2 anchorMax { get; set; } = new Vector2(.5f, .5f);
        public Vector2 pivot { get; set; } = new Vector2(.5f, .5f);
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        /// <summary>
        /// The lower left edges from the anchors; setting them moves those edges alone.
        /// </summary>
        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(sizeDelta, pivot);
            set
            {
                var moved = value - offsetMin;
                sizeDelta -= moved;
                anchoredPosition += Vector2.Scale(moved, Vector2.one - pivot);
            }
        }

        /// <summary>
        /// The upper right edges from the anchors; setting them moves those edges alone.
        /// </summary>
        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot);
            set
            {
                var moved = value - offsetMax;
                sizeDelta += moved;
                anchoredPosition += Vector2.Scale(moved, pivot);
            }
        }

        /// <summary>
        /// The parent's share between the anchors plus sizeDelta, around the pivot; with no
        /// RectTransform parent, sizeDelta alone.
        /// </summary>
        public Rect rect
        {
            get
            {
                var size = sizeDelta;
                if (parent is RectTransform parentRect)
                {
                    size += Vector2.Scale(parentRect.rect.size, anchorMax - anchorMin);
                }
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }
    }
}
