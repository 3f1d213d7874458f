// Stand-in for the Unity engine: renderers, particles, camera, animator and 2D colliders.
// Nothing is drawn: these keep the state the game sets and reads.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
        // A blank placeholder: the art is not part of the code.
        public static Sprite Blank(string name) => new Sprite { name = name };
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;

        // The host sets the size; the centre follows the object.
        public Vector3 size = new Vector3(1, 1, 0);

        /// <summary>
        /// The box is size around the position, whatever the sprite, scale or rotation; Unity
        /// derives bounds from the drawn sprite and the full transform.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, size);
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) => positions[index] = position;

        internal override void OnCloned() => positions = (Vector3[])positions.Clone();
    }

    public class ParticleSystem : Component
    {
        public float duration = 1f;
        public float startLifetime = 1f;
        public bool isPlaying { get; private set; }
        internal bool emitting = true;

        public void Play() => isPlaying = true;

        public MainModule main => new MainModule(this);

        public EmissionModule emission => new EmissionModule(this);

        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public float duration => system.duration;
        }

        public struct EmissionModule
        {
            readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system)
            {
                this.system = system;
            }

            public bool enabled { get => system.emitting; set => system.emitting = value; }
        }
    }

    public static class Gizmos
    {
        /// <summary>
        /// Draws nothing; Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public int pixelWidth = 1080, pixelHeight = 1920;

        public float aspect => (float)pixelWidth / pixelHeight;

        /// <summary>
        /// Takes the first active object tagged MainCamera, even when its Camera is disabled or
        /// absent; Unity returns the first enabled tagged Camera.
        /// </summary>
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Length > 0 ? GameObject.FindGameObjectsWithTag("MainCamera")[0].GetComponent<Camera>() : null;

        public Vector3 ScreenToWorldPoint(Vector3 p) => transform.position + new Vector3((p.x / pixelWidth - 0.5f) * 2 * orthographicSize * aspect, (p.y / pixelHeight - 0.5f) * 2 * orthographicSize, 0);

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 d = p - transform.position;
            return new Vector3((d.x / (2 * orthographicSize * aspect) + 0.5f) * pixelWidth, (d.y / (2 * orthographicSize) + 0.5f) * pixelHeight, 0);
        }
    }

    public class Animator : Behaviour
    {
        class State
        {
            public float length;
            public int speedParameter;
            public string[] events;
        }

        Dictionary<int, State> states = new Dictionary<int, State>();
        Dictionary<int, float> floats = new Dictionary<int, float>();
        int defaultState, current;
        float normalizedTime;

        public float speed = 1f;

        // Host: a state of the given length, an optional float parameter that multiplies its
        // playback speed, and the animation events it sends at its end. The first is the default.
        public void AddState(string name, float length, string speedParameter = null, params string[] events)
        {
            int hash = StringToHash(name);
            if (states.Count == 0) defaultState = current = hash;
            states[hash] = new State { length = length, speedParameter = speedParameter == null ? 0 : StringToHash(speedParameter), events = events };
        }

        internal override void OnCloned() => floats = new Dictionary<int, float>(floats);

        public static int StringToHash(string name)
        {
            unchecked
            {
                int hash = (int)2166136261;
                foreach (char c in name) hash = (hash ^ c) * 16777619;
                return hash;
            }
        }

        public void SetFloat(int id, float value) => floats[id] = value;

        /// <summary>
        /// An unknown hash still becomes current, and Tick then does nothing; Unity warns and keeps
        /// its state. The layer is ignored.
        /// </summary>
        public void Play(int stateNameHash, int layer, float normalized)
        {
            current = stateNameHash;
            normalizedTime = normalized;
        }

        public void Rebind()
        {
            current = defaultState;
            normalizedTime = 0;
            floats.Clear();
        }

        internal void Tick(float deltaTime)
        {
            if (!enabled || !states.TryGetValue(current, out State state)) return;
            float rate = speed * (state.speedParameter == 0 ? 1f : floats.GetValueOrDefault(state.speedParameter));
            normalizedTime += deltaTime * rate / state.length;
            if (normalizedTime < 1f) return;
            normalizedTime -= 1f;
            foreach (string e in state.events) gameObject.SendMessage(e);
        }
    }

    // A circle: overlapping active colliders of two bodies get OnTriggerEnter2D and OnTriggerExit2D.
    public class Collider2D : Behaviour
    {
        public float radius = 0.5f;

        // Child colliders belong to the body of the topmost collider above them.
        internal GameObject Body
        {
            // Unity groups colliders by the Rigidbody2D they attach to; here no rigidbody is
            // looked at.
            get
            {
                GameObject body = gameObject;
                for (Transform t = transform.parent; t is not null; t = t.parent)
                {
                    if (t.gameObject.GetComponent<Collider2D>() is not null) body = t.gameObject;
                }
                return body;
            }
        }
    }
}
