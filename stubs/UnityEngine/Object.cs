// Stand-in for the Unity engine: objects, components and the scene hierarchy, only as far as the
// game's scripts and the start use them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
#pragma warning disable 660, 661
    public class Object
    {
        public string name;
        internal bool dead;

        /// <summary>
        /// As in Unity, a destroyed object compares equal to null.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.dead, bNull = (object)b == null || b.dead;
            return aNull || bNull ? aNull && bNull : (object)a == b;
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static Object Instantiate(Object original) { return Engine.Clone(original, null); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, position); }

        public static void Destroy(Object obj) { Engine.destroys.Add(obj); }

        public static Object FindObjectOfType(Type type)
        {
            return Engine.Live<Component>().FirstOrDefault(type.IsInstanceOfType);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool prefab;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            activeSelf = true;
            // Unity adds every component type listed here, but this stub only looks for
            // RectTransform among them, to choose the kind of transform, and adds none of the
            // others.
            transform = (Transform)Add(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            Engine.objects.Add(this);
        }

        public Transform transform { get; private set; }

        public bool activeSelf { get; internal set; }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Active, not destroyed and in the scene, not under a prefab: such objects get messages.
        /// </summary>
        internal bool Live
        {
            get { return !dead && activeInHierarchy && !transform.Tree(true).Last().gameObject.prefab; }
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
            Engine.Wake(this);
        }

        public T AddComponent<T>() where T : Component
        {
            T component = (T)Add(typeof(T));
            Engine.Wake(this);
            return component;
        }

        internal Component Add(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public T GetComponentInChildren<T>() { return transform.GetComponentInChildren<T>(); }
    }

    public class Component : Object
    {
        internal bool awoken, started;

        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public AudioSource audio { get { return GetComponent<AudioSource>(); } }

        public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>(false).FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return transform.Tree(false).Where(t => includeInactive || t.gameObject.activeInHierarchy)
                .SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();
        }

        public T GetComponentInParent<T>()
        {
            // Unlike Unity, which skips components on inactive GameObjects here, this stub also
            // returns components on inactive objects in the chain.
            return transform.Tree(true).SelectMany(t => t.gameObject.components.OfType<T>()).FirstOrDefault();
        }

        /// <summary>
        /// What a player would see of this component on the text screen, or null for nothing.
        /// </summary>
        internal virtual string Show() { return null; }

        internal static string Name(Object o) { return o == null ? "none" : o.name; }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        private Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 position
        {
            // Unlike Unity, the world position is only the sum of local positions up the chain, so
            // parents' scale and rotation have no effect on it.
            get { return _parent == null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent == null ? value : value - _parent.position; }
        }

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value); }
        }

        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            if (_parent != null)
            {
                _parent.children.Remove(this);
            }
            _parent = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
            position = world;
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        public Transform FindChild(string name) { return children.FirstOrDefault(c => c.gameObject.name == name); }

        /// <summary>
        /// This transform with its ancestors (up) or with all its descendants, depth first.
        /// </summary>
        internal IEnumerable<Transform> Tree(bool up)
        {
            return up ? (_parent == null ? new[] { this } : new[] { this }.Concat(_parent.Tree(true)))
                : new[] { this }.Concat(children.SelectMany(c => c.Tree(false)));
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
    }

    public class MonoBehaviour : Component
    {
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Routine started = new Engine.Routine { owner = this, body = routine };
            Engine.routines.Add(started);
            Engine.Step(started);
        }

        public void StopCoroutine(IEnumerator routine) { Engine.routines.RemoveAll(r => r.owner == this && r.body == routine); }

        public void StopAllCoroutines() { Engine.routines.RemoveAll(r => r.owner == this); }

        public void Invoke(string methodName, float time) { Engine.invokes.Add(Tuple.Create(this, methodName, Time.time + time)); }
    }
}
