// Stand-in for the Unity engine: objects, game objects, components and their lifecycle.
// Only what the game calls, with Unity's behaviour where the game relies on it.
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
        string objectName;

        public virtual string name { get => objectName; set => objectName = value; }

        // Unity's fake null: destroyed objects, and components never added to a GameObject.
        internal virtual bool Alive => !destroyed;

        static bool IsNull(Object o) => o is null || !o.Alive;

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !IsNull(o);

        public override bool Equals(object other) => other is Object o ? this == o : other is null && IsNull(this);

        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Gives the bare name; Unity's ToString adds the type in parentheses after it.
        /// </summary>
        public override string ToString() => name;

        internal Object CloneRaw() => (Object)MemberwiseClone();

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null, false);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            T clone = Clone(original, parent, false, c =>
            {
                c.transform.position = position;
                c.transform.rotation = rotation;
            });
            return clone;
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return Clone(original, parent, worldPositionStays, null);
        }

        static T Clone<T>(T original, Transform parent, bool worldPositionStays, Action<GameObject> place) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            // The copy keeps the source's name; Unity appends "(Clone)" to the root's name, so a
            // lookup by the original name can find a clone here.
            GameObject copy = CloneHierarchy(source, map);
            foreach (var pair in map)
            {
                if (pair.Value is Component c && !(c is Transform)) Repoint(c, map);
            }
            Vector3 world = source.transform.position;
            copy.transform.SetParent(parent, false);
            if (worldPositionStays) copy.transform.position = world;
            place?.Invoke(copy);
            if (copy.activeInHierarchy && !EngineHost.loading) copy.Activate();
            return (T)map[original];
        }

        static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform ? typeof(RectTransform) : typeof(Transform));
            copy.tag = source.tag;
            copy.activeSelf = source.activeSelf;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Skip(1))
            {
                // MemberwiseClone copies every field, private and unserialized ones included;
                // Unity's Instantiate copies only serialized fields and leaves others at their
                // initial values.
                var clone = (Component)c.CloneRaw();
                clone.owner = copy;
                clone.destroyed = false;
                if (clone is Behaviour b) b.awoken = b.started = false;
                clone.OnCloned();
                copy.components.Add(clone);
                map[c] = clone;
            }
            foreach (Transform child in source.transform.children)
            {
                CloneHierarchy(child.gameObject, map).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        // Fields pointing into the cloned hierarchy point at the clones; others stay.
        static void Repoint(Component c, Dictionary<Object, Object> map)
        {
            // Only fields holding one Object or an Object array are remapped; Lists of Objects
            // keep the source's members, where Unity remaps serialized lists as well.
            for (Type t = c.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(c);
                    if (value is Object o && map.TryGetValue(o, out Object mapped))
                    {
                        f.SetValue(c, mapped);
                    }
                    else if (value is Object[] array)
                    {
                        var copy = (Object[])array.Clone();
                        for (int i = 0; i < copy.Length; i++)
                        {
                            if (copy[i] is not null && map.TryGetValue(copy[i], out Object m)) copy[i] = m;
                        }
                        f.SetValue(c, copy);
                    }
                }
            }
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj is null) return;
            EngineHost.pendingDestroys.Add((obj, Time.time + t));
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Any object is marked, child or not; Unity applies DontDestroyOnLoad only to root
            // objects and warns for others.
            if (go is not null) go.keepOnLoad = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool asset;
        internal bool keepOnLoad;

        public string tag = "Untagged";
        public bool activeSelf { get; internal set; } = true;

        public GameObject(string name) : this(name, typeof(Transform))
        {
        }

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            // Only RectTransform is honoured: other types passed in are not added, unlike Unity,
            // which adds a component of each type.
            var transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.owner = this;
            components.Add(transform);
            all.Add(this);
        }

        public Transform transform => (Transform)components[0];

        public bool activeInHierarchy => activeSelf && !asset && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            components.Add(c);
            if (activeInHierarchy && !EngineHost.loading && c is Behaviour b) b.Activate();
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);

        public T[] GetComponents<T>() => components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, found, includeInactive);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> found, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            found.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform.children.ToArray()) Collect(child.gameObject, found, includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            // Inactive parents are searched too; Unity's GetComponentInParent without
            // includeInactive skips inactive objects.
            for (Transform t = transform; t is not null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found is not null) return found;
            }
            return default;
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            if (EngineHost.loading) return;
            if (!was && activeInHierarchy) Activate();
            else if (was && !activeInHierarchy) Deactivate(true);
        }

        internal void Activate()
        {
            foreach (Component c in components.ToArray())
            {
                if (!activeInHierarchy) return;
                if (c is Behaviour b && !c.destroyed) b.Activate();
            }
            foreach (Transform child in transform.children.ToArray())
            {
                if (child.gameObject.activeInHierarchy) child.gameObject.Activate();
            }
        }

        internal void Deactivate(bool root)
        {
            if (!root && !activeSelf) return;
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour m && m.awoken && m.enabled) EngineHost.Call(m, "OnDisable");
            }
            foreach (Transform child in transform.children.ToArray()) child.gameObject.Deactivate(false);
        }

        /// <summary>
        /// Matches the whole name only; Unity also takes a path such as a parent and child name
        /// joined by a slash.
        /// </summary>
        public static GameObject Find(string name) => all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        /// <summary>
        /// A tag no object carries gives an empty array here; Unity throws for a tag that is not
        /// defined in the project.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => all.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();

        public void SendMessage(string methodName, object value = null)
        {
            foreach (MonoBehaviour m in GetComponents<MonoBehaviour>()) EngineHost.Call(m, methodName, value);
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        internal override bool Alive => !destroyed && owner is not null && !owner.destroyed;

        public GameObject gameObject => owner;

        public Transform transform => owner?.transform;

        public override string name { get => owner?.name; set => owner.name = value; }

        public string tag { get => owner.tag; set => owner.tag = value; }

        internal virtual void OnCloned()
        {
        }

        public T GetComponent<T>() => owner.GetComponent<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();

    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        internal bool awoken, started;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour m && awoken && gameObject.activeInHierarchy)
                {
                    if (value) { EngineHost.Call(m, "OnEnable"); EngineHost.ScheduleStart(m); }
                    else EngineHost.Call(m, "OnDisable");
                }
            }
        }

        internal void Activate()
        {
            if (!(this is MonoBehaviour m)) return;
            if (!awoken)
            {
                awoken = true;
                EngineHost.Call(m, "Awake");
            }
            if (enabled && gameObject.activeInHierarchy)
            {
                EngineHost.Call(m, "OnEnable");
                EngineHost.ScheduleStart(m);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine);

        public void Invoke(string methodName, float time) => EngineHost.invokes.Add((this, methodName, Time.time + time));
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        // No rotation or scale is carried down the hierarchy: positions simply add up.
        public Vector3 position
        {
            get => parentTransform is null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform is null ? value : value - parentTransform.position;
        }

        /// <summary>
        /// World rotation here is the local one; Unity combines it with every parent's rotation.
        /// </summary>
        public Quaternion rotation { get => localRotation; set => localRotation = value; }

        public Transform parent { get => parentTransform; set => SetParent(value, true); }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays) position = world;
        }
    }

    /// <summary>
    /// Adds nothing to Transform; Unity's RectTransform carries anchors, pivot and size for UI
    /// layout.
    /// </summary>
    public class RectTransform : Transform
    {
    }
}
