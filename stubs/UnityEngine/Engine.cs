// Stand-in for the Unity engine: the player loop, levels, input and the text screen. Engine is
// the host's side: the start registers level builders, feeds a frame's input and prints the screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public object wait;
            public float due;
        }

        private const BindingFlags AnyMethod = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        // Times are multiples of the frame length; the margin keeps float sums from missing one.
        private const float Margin = 0.001f;

        /// <summary>
        /// The builder of each level, by its build index; what the scene files would hold.
        /// </summary>
        public static readonly Dictionary<int, Action> Levels = new Dictionary<int, Action>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroys = new List<Object>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<Tuple<MonoBehaviour, string, float>> invokes = new List<Tuple<MonoBehaviour, string, float>>();
        internal static int? pendingLevel;
        private static bool _building;
        private static int _frame;

        /// <summary>
        /// Keeps the object out of the scene: it gets no messages and Instantiate copies it.
        /// </summary>
        public static GameObject Prefab(GameObject gameObject)
        {
            gameObject.prefab = true;
            return gameObject;
        }

        /// <summary>
        /// Destroys the running level, builds the one of that index and wakes it.
        /// </summary>
        public static void Load(int level)
        {
            objects.ToList().ForEach(Kill);
            destroys.Clear();
            routines.Clear();
            invokes.Clear();
            _building = true;
            Levels[level]();
            _building = false;
            objects.ToList().ForEach(Wake);
        }

        /// <summary>
        /// One frame of 0.02 s with these buttons tapped in it.
        /// </summary>
        public static void Frame(params string[] taps)
        {
            Input.taps = new HashSet<string>(taps);
            Time.time = ++_frame * Time.fixedDeltaTime;
            foreach (MonoBehaviour script in Live<MonoBehaviour>().Where(s => !s.started))
            {
                script.started = true;
                Send(script, "Start");
            }
            Broadcast("FixedUpdate");
            foreach (Rigidbody2D body in Live<Rigidbody2D>())
            {
                body.transform.position += (Vector3)body.velocity * Time.fixedDeltaTime;
            }
            Resume(true);
            Broadcast("Update");
            Resume(false);
            foreach (Animator animator in Live<Animator>())
            {
                animator.Tick();
            }
            foreach (var call in invokes.Where(i => i.Item3 <= Time.time + Margin).ToList())
            {
                invokes.Remove(call);
                Send(call.Item1, call.Item2);
            }
            foreach (Object obj in destroys.ToList())
            {
                if (obj is GameObject gameObject)
                {
                    gameObject.transform.SetParent(null);
                    Kill(gameObject);
                }
                else if (obj is Component component)
                {
                    component.gameObject.components.Remove(component);
                    component.dead = true;
                }
            }
            destroys.Clear();
            int? level = pendingLevel;
            pendingLevel = null;
            if (level != null)
            {
                Load(level.Value);
            }
            Input.taps.Clear();
        }

        /// <summary>
        /// The active objects of the scene as a tree, with what a player would see of them.
        /// </summary>
        public static string Screen()
        {
            StringBuilder screen = new StringBuilder();
            foreach (GameObject root in Live().Where(g => g.transform.parent == null))
            {
                Print(root.transform, "", screen);
            }
            return screen.ToString();
        }

        private static void Print(Transform transform, string indent, StringBuilder screen)
        {
            if (!transform.gameObject.activeSelf)
            {
                return;
            }
            screen.AppendLine(indent + transform.gameObject.name + " at " + transform.position + " scale " + transform.localScale);
            foreach (Component component in transform.gameObject.components)
            {
                string seen = component.Show();
                if (seen != null)
                {
                    screen.AppendLine(indent + "  " + seen.Replace("\n", "\n" + indent + "    "));
                }
            }
            foreach (Transform child in transform.children)
            {
                Print(child, indent + "  ", screen);
            }
        }

        internal static List<GameObject> Live() { return objects.Where(g => g.Live).ToList(); }

        /// <summary>
        /// The components of that type on the live objects, as they stand now.
        /// </summary>
        internal static List<T> Live<T>() { return Live().SelectMany(g => g.components).OfType<T>().ToList(); }

        private static void Broadcast(string message)
        {
            foreach (MonoBehaviour script in Live<MonoBehaviour>().Where(s => s.started && s.gameObject.Live))
            {
                Send(script, message);
            }
        }

        /// <summary>
        /// Calls the method of that name, public or private, if the component has one.
        /// </summary>
        internal static void Send(Component component, string method, params object[] args)
        {
            MethodInfo found = component.GetType().GetMethod(method, AnyMethod);
            if (found != null)
            {
                found.Invoke(component, found.GetParameters().Length == 0 ? null : args);
            }
        }

        /// <summary>
        /// Awake for the active components under this object that have not had it, unless a level
        /// is being built: then the whole level wakes when the build ends.
        /// </summary>
        internal static void Wake(GameObject gameObject)
        {
            if (_building)
            {
                return;
            }
            foreach (Component component in gameObject.transform.Tree(false).SelectMany(t => t.gameObject.components).ToList())
            {
                if (!component.awoken && component.gameObject.Live)
                {
                    component.awoken = true;
                    Send(component, "Awake");
                }
            }
        }

        private static void Kill(GameObject gameObject)
        {
            foreach (Transform transform in gameObject.transform.Tree(false).ToList())
            {
                transform.gameObject.dead = true;
                transform.gameObject.components.ForEach(c => c.dead = true);
                objects.Remove(transform.gameObject);
            }
        }

        internal static void Step(Routine routine)
        {
            if (!routine.body.MoveNext())
            {
                routines.Remove(routine);
                return;
            }
            routine.wait = routine.body.Current;
            if (routine.wait is WaitForSeconds seconds)
            {
                routine.due = Time.time + seconds.seconds;
            }
        }

        /// <summary>
        /// Resumes the coroutines waiting on WaitForFixedUpdate, or those waiting for the next frame
        /// or for their WaitForSeconds to pass; those of inactive or destroyed objects end.
        /// </summary>
        private static void Resume(bool fixedStep)
        {
            foreach (Routine routine in routines.ToList())
            {
                if (!routine.owner.gameObject.Live)
                {
                    routines.Remove(routine);
                }
                else if (routines.Contains(routine) && (routine.wait is WaitForFixedUpdate) == fixedStep
                    && (!(routine.wait is WaitForSeconds) || routine.due <= Time.time + Margin))
                {
                    Step(routine);
                }
            }
        }

        internal static Object Clone(Object original, Vector3? position)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            GameObject copy = Copy(source, null, copies);
            foreach (var pair in copies.Where(p => p.Key is Component))
            {
                foreach (FieldInfo field in pair.Key.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    object value = field.GetValue(pair.Key);
                    field.SetValue(pair.Value, value is Object o && copies.ContainsKey(o) ? copies[o] : value);
                }
            }
            copy.name += "(Clone)";
            if (position != null)
            {
                copy.transform.position = position.Value;
            }
            Wake(copy);
            return copies[original];
        }

        private static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> copies)
        {
            GameObject copy = new GameObject(source.name, source.transform.GetType()) { activeSelf = source.activeSelf };
            copies[source] = copy;
            copies[source.transform] = copy.transform;
            foreach (Component component in source.components.Skip(1))
            {
                copies[component] = copy.Add(component.GetType());
            }
            copy.transform.SetParent(parent);
            foreach (Transform child in source.transform.children)
            {
                Copy(child.gameObject, copy.transform, copies);
            }
            return copy;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }

        public static float fixedDeltaTime { get { return 0.02f; } }
    }

    public static class Input
    {
        internal static HashSet<string> taps = new HashSet<string>();
        private static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();

        /// <summary>
        /// The host holds an axis at this value until it is set again.
        /// </summary>
        public static void SetAxis(string axisName, float value) { _axes[axisName] = value; }

        public static float GetAxis(string axisName)
        {
            float value;
            _axes.TryGetValue(axisName, out value);
            return value;
        }

        public static bool GetButtonUp(string buttonName) { return taps.Contains(buttonName); }

        public static bool anyKeyDown { get { return taps.Count > 0; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class Application
    {
        public static void LoadLevel(int index) { Engine.pendingLevel = index; }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForFixedUpdate
    {
    }
}
