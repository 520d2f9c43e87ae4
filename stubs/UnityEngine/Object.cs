// Stand-in for the engine's object model (Object, GameObject, Component, Transform): a plain,
// headless version with only the members the game calls. No scene files exist here, so Find and
// GetComponent make what a scene would have held (see the rules in the README).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name;
        }

        public static void Destroy(Object obj)
        {
            // Here the object is destroyed at once, inside the call; Unity only marks it and
            // destroys it after the current Update loop.
            if (obj is GameObject go) go.DestroyNow();
            else if (obj is Component c) Engine.DestroyComponent(c);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : (GameObject)target;
            go.transform.root.gameObject.persistent = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] found = FindObjectsOfType<T>();
            return found.Length > 0 ? found[0] : null;
        }

        /// <summary>Every live object of that type, in the order they were made.</summary>
        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject go in GameObject.all.ToArray())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (go is T g) found.Add(g);
                foreach (Component c in go.components)
                    if (c is T t && !c.destroyed) found.Add(t);
            }
            return found.ToArray();
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool persistent;
        private bool active = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform here, where Unity gives a plain new GameObject a
            // Transform.
            transform = new RectTransform();
            transform.gameObject = this;
            components.Add(transform);
            all.Add(this);
        }

        public Transform transform { get; }
        public string tag { get; set; } = "Untagged";
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            // Only the flag changes here; unlike Unity, no OnEnable or OnDisable is sent to the
            // object's behaviours.
            active = value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb) Engine.Added(mb);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t && !c.destroyed) return t;
            // When nothing matches and T is a built-in engine component type, one is added and
            // returned here, where Unity returns null.
            return Standing<T>();
        }

        public T GetComponentInChildren<T>()
        {
            T[] found = GetComponentsInChildren<T>();
            // Unity's GetComponentInChildren skips inactive objects by default and returns null
            // when nothing matches; here inactive ones count, and an engine component type is
            // added when none is found.
            return found.Length > 0 ? found[0] : Standing<T>();
        }

        /// <summary>This object first, then its children depth first, active or not.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            Collect(found);
            return found.ToArray();
        }

        private void Collect<T>(List<T> found)
        {
            foreach (Component c in components)
                if (c is T t && !c.destroyed) found.Add(t);
            foreach (Transform child in transform.children)
                child.gameObject.Collect(found);
        }

        // The engine's own component types stand ready on any object, as a scene would have them;
        // the game's behaviours are there only when added.
        private T Standing<T>()
        {
            Type type = typeof(T);
            if (type.Assembly != typeof(Component).Assembly || type.IsAbstract || !typeof(Component).IsAssignableFrom(type)
                || typeof(MonoBehaviour).IsAssignableFrom(type))
                return default(T);
            return (T)(object)AddComponent(type);
        }

        /// <summary>The root object of that name; made once when the scene has none.</summary>
        public static GameObject Find(string name)
        {
            // Only root objects are searched here, inactive ones included; Unity searches active
            // objects at any depth.
            foreach (GameObject go in all)
                if (go.transform.parent == null && go.name == name) return go;
            // A name that is not found makes a new root object here, where Unity returns null.
            return new GameObject(name);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // Inactive objects are included here; Unity returns only active ones and throws for a
            // tag that is not defined.
            return all.FindAll(go => go.tag == tag).ToArray();
        }

        internal void DestroyNow()
        {
            if (destroyed) return;
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.DestroyNow();
            foreach (Component c in components.ToArray())
                Engine.DestroyComponent(c);
            destroyed = true;
            all.Remove(this);
            transform.SetParent(null);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1f, 1f, 1f);
        public Vector3 eulerAngles { get; set; }

        /// <summary>World position; parents only translate here (no rotation or scale).</summary>
        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public Transform root => parentTransform == null ? this : parentTransform.root;
        public int childCount => children.Count;

        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            position = world;
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>The child of that name (a path may use '/'); a blank inactive one is made when none exists.</summary>
        public Transform Find(string name)
        {
            Transform current = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = current.children.Find(c => c.name == part);
                // A missing child is made here as an inactive object; Unity's Transform.Find
                // returns null instead.
                if (next == null)
                {
                    GameObject made = new GameObject(part);
                    made.SetActive(false);
                    made.transform.SetParent(current);
                    next = made.transform;
                }
                current = next;
            }
            return current;
        }

        public Transform FindChild(string name)
        {
            return Find(name);
        }
    }

    public class RectTransform : Transform
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }
}
