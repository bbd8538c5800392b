// Stand-in for the Unity engine: art, sound, animation, rendering and UI components. Sprites and
// clips are blank placeholders with a name; nothing is drawn or heard, the text screen shows them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        private readonly List<string> _played = new List<string>();

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            _played.Add(Name(clip));
        }

        public void PlayOneShot(AudioClip oneShot) { _played.Add(Name(oneShot)); }

        internal override string Show() { return _played.Count == 0 ? null : "sounds played: " + string.Join(", ", _played); }
    }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public string stringParameter;
    }

    public class AnimationClip : Object
    {
        public AnimationEvent[] events = new AnimationEvent[0];
    }

    public class Animator : Component
    {
        /// <summary>
        /// The clips of the animator's states, by name; what the animator controller would hold.
        /// </summary>
        public AnimationClip[] clips = new AnimationClip[0];
        private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
        private string _state;
        private float _start;
        private int _plays, _nextEvent;

        public void Play(string stateName)
        {
            _state = stateName;
            _start = Time.time;
            _plays++;
            _nextEvent = 0;
        }

        public void SetBool(string parameter, bool value) { _parameters[parameter] = value; }

        public void SetInteger(string parameter, int value) { _parameters[parameter] = value; }

        public void SetFloat(string parameter, float value) { _parameters[parameter] = value; }

        /// <summary>
        /// Fires the events of the playing clip whose time has come, on every script of this object,
        /// until one of them plays another state.
        /// </summary>
        internal void Tick()
        {
            AnimationClip clip = clips.FirstOrDefault(c => c.name == _state);
            int plays = _plays;
            while (clip != null && plays == _plays && _nextEvent < clip.events.Length && clip.events[_nextEvent].time <= Time.time - _start + 0.001f)
            {
                AnimationEvent fired = clip.events[_nextEvent++];
                foreach (MonoBehaviour script in gameObject.components.OfType<MonoBehaviour>().ToList())
                {
                    Engine.Send(script, fired.functionName, fired.stringParameter);
                }
            }
        }

        internal override string Show()
        {
            return "animator " + (_state ?? "-") + string.Concat(_parameters.Select(p => " " + p.Key + "=" + p.Value));
        }
    }

    public class Canvas : Component
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public int sortingOrder;

        internal override string Show() { return "sprite " + Name(sprite) + " " + color + " order " + sortingOrder; }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    public static class Gizmos
    {
        public static Color color;

        /// <summary>
        /// Editor drawing: nothing here.
        /// </summary>
        public static void DrawSphere(Vector3 center, float radius)
        {
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;
        public Color color = Color.white;

        internal override string Show() { return "image " + Name(sprite) + " " + color; }
    }

    public class Text : Component
    {
        public string text;

        internal override string Show() { return "text \"" + text + "\""; }
    }
}
