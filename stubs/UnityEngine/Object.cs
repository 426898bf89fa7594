// A stand-in for the Unity engine: objects, components and the transform hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        internal virtual bool Destroyed => destroyed;

        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object obj) => !IsNull(obj);
        public override bool Equals(object other) => other is Object obj ? this == obj : other is null && IsNull(this);
        public override int GetHashCode() => base.GetHashCode();
        static bool IsNull(Object obj) => obj is null || obj.Destroyed;

        public static GameObject Instantiate(GameObject original)
        {
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            GameObject copy = original.Copy(copies);
            copy.name = original.name + "(Clone)";
            copy.transform.parentTransform = null;
            foreach (Component component in copies.Values.OfType<Component>())
            {
                for (Type type = component.GetType(); type != typeof(Object); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (typeof(Object).IsAssignableFrom(field.FieldType) && field.GetValue(component) is Object value && copies.TryGetValue(value, out Object mapped))
                            field.SetValue(component, mapped);
                    }
                }
            }
            foreach (MonoBehaviour behaviour in copies.Values.OfType<MonoBehaviour>().ToList())
                Engine.Awake(behaviour);
            return copy;
        }

        public static void Destroy(Object obj) => Engine.PendingDestroys.Add(obj);

        public static void DestroyImmediate(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                gameObject.transform.parent = null;
                gameObject.MarkDestroyed();
            }
            else if (obj is Component component)
            {
                // Unity refuses to destroy a Transform, but here it is removed like any other
                // component.
                component.gameObject.components.Remove(component);
                component.destroyed = true;
            }
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.Objects.Where(o => !o.Destroyed && !o.IsPrefab && o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().ToArray();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public bool isPrefab;
        public Transform transform { get; private set; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        internal bool IsPrefab => isPrefab || (transform.parent is not null && transform.parent.gameObject.IsPrefab);

        public GameObject(string name = "GameObject", params Type[] componentTypes)
        {
            this.name = name;
            Engine.Objects.Add(this);
            transform = (Transform)AddComponent(componentTypes.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            foreach (Type type in componentTypes.Where(t => !typeof(Transform).IsAssignableFrom(t)))
                AddComponent(type);
        }

        GameObject(GameObject original)
        {
            name = original.name;
            activeSelf = original.activeSelf;
            Engine.Objects.Add(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.owner = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                Engine.Behaviours.Add(behaviour);
                Engine.Awake(behaviour);
            }
            return component;
        }

        public T GetComponent<T>() => components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();

        /// <summary>
        /// Only the flag is set, unlike Unity, which also runs OnEnable or OnDisable and runs Awake
        /// on first activation. A behaviour added while inactive never gets Awake here.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public static GameObject Find(string name)
        {
            // Only an exact name matches, whereas Unity also accepts a path such as Parent/Child.
            return Engine.Objects.FirstOrDefault(o => !o.Destroyed && !o.IsPrefab && o.activeInHierarchy && o.name == name);
        }

        internal GameObject Copy(Dictionary<Object, Object> copies)
        {
            GameObject copy = new GameObject(this);
            copies[this] = copy;
            foreach (Component component in components)
            {
                Component clone = component.Clone();
                clone.owner = copy;
                copy.components.Add(clone);
                copies[component] = clone;
                if (clone is Transform t)
                {
                    copy.transform = t;
                    t.children = new List<Transform>();
                }
                if (clone is MonoBehaviour behaviour)
                {
                    behaviour.started = false;
                    Engine.Behaviours.Add(behaviour);
                }
            }
            foreach (Transform child in transform.children)
            {
                GameObject childCopy = child.gameObject.Copy(copies);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        internal void MarkDestroyed()
        {
            destroyed = true;
            foreach (Transform child in transform.children)
                child.gameObject.MarkDestroyed();
        }
    }

    public class Component : Object
    {
        internal GameObject owner;
        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public override string name { get => owner.name; set => owner.name = value; }
        internal override bool Destroyed => destroyed || owner.Destroyed;

        public T GetComponent<T>() => owner.GetComponent<T>();

        /// <summary>
        /// This is a shallow copy. Unlike Unity, lists and arrays are shared with the original and
        /// their references are not remapped to the clones, and non-serialized fields are copied
        /// too.
        /// </summary>
        internal Component Clone() => (Component)MemberwiseClone();
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;

        public Vector3 position
        {
            get => parentTransform is null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform is null ? value : value - parentTransform.position;
        }

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
                position = world;
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition;
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutine(routine);
    }

    public class ScriptableObject : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color32 color = new Color32(255, 255, 255, 255);
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        /// <summary>
        /// Unity picks the camera tagged MainCamera, while this stub takes the first enabled
        /// camera.
        /// </summary>
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled);

        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            float pixelsPerUnit = Screen.height / (2 * orthographicSize);
            Vector3 centre = transform.position;
            return new Vector3(centre.x + (screen.x - Screen.width / 2f) / pixelsPerUnit, centre.y + (screen.y - Screen.height / 2f) / pixelsPerUnit, centre.z + screen.z);
        }
    }
}
