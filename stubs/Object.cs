// Stand-in for the Unity engine, not the engine: objects, components, transforms and coroutines,
// as far as the game calls them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Object {
        public string name;
        internal bool destroyed;

        /// <summary>
        /// As in Unity, a destroyed object compares equal to null.
        /// </summary>
        public static bool operator ==(Object a, Object b) =>
            a is null || b is null ? (a is null || a.destroyed) && (b is null || b.destroyed) : ReferenceEquals(a, b);

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Removes the object at the end of the frame, or once t seconds of scaled time have passed.
        /// </summary>
        public static void Destroy(Object obj, float t = 0) => Host.destroys.Add((obj, Time.time + t));

        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).keep = true;

        /// <summary>
        /// Copies a prefab, its components with their fields, into the scene at the position.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
            GameObject clone = new GameObject(original.name + "(Clone)") { tag = original.tag, layer = original.layer, active = original.active };
            clone.transform.localScale = original.transform.localScale;
            clone.transform.position = position;
            foreach (Component component in original.components.Skip(1)) {
                clone.Attach((Component)component.MemberwiseClone());
            }
            return clone;
        }
    }

    public class GameObject : Object {
        public string tag = "Untagged";
        public int layer;
        internal bool active = true, keep, prefab;
        internal readonly List<Component> components = new List<Component>();

        public Transform transform { get; }

        /// <summary>
        /// A Transform subclass among the types, such as RectTransform, takes the place of the Transform.
        /// </summary>
        public GameObject(string name = "New Game Object", params Type[] types) {
            this.name = name;
            Host.objects.Add(this);
            transform = (Transform)AddComponent(types.FirstOrDefault(typeof(Transform).IsAssignableFrom) ?? typeof(Transform));
            foreach (Type type in types.Where(t => !typeof(Transform).IsAssignableFrom(t))) {
                AddComponent(type);
            }
        }

        public bool activeSelf => active;

        public bool activeInHierarchy => active && !prefab && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Activating runs Awake of components that have not had it; deactivating stops coroutines.
        /// </summary>
        public void SetActive(bool value) {
            active = value;
            Host.Awaken(this);
            if (!value) {
                Host.coroutines.RemoveAll(c => !c.owner.gameObject.activeInHierarchy);
            }
        }

        public static GameObject Find(string name) => Host.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType) => Attach((Component)Activator.CreateInstance(componentType));

        public bool CompareTag(string tag) => this.tag == tag;

        internal Component Attach(Component component) {
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour) {
                Host.Awaken(this);
            }
            return component;
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
    }

    public class Behaviour : Component {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour {
        internal bool awoke, started;

        /// <summary>
        /// Runs the routine up to its first yield at once, then on in the frames; not on an inactive object.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine) {
            if (!gameObject.activeInHierarchy) {
                Debug.LogWarning("Coroutine couldn't be started because " + gameObject.name + " is inactive");
                return null;
            }
            Coroutine coroutine = new Coroutine { owner = this, routine = routine };
            Host.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopAllCoroutines() => Host.coroutines.RemoveAll(c => c.owner == this);
    }

    public sealed class Coroutine {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        int _frame;
        float _until;
        bool _realtime;

        internal bool Ready => Host.frame > _frame && (_realtime ? Time.realtimeSinceStartup : Time.time) >= _until;

        internal void Step() {
            if (!routine.MoveNext()) {
                Host.coroutines.Remove(this);
                return;
            }
            _frame = Host.frame;
            _realtime = routine.Current is WaitForSecondsRealtime;
            _until = routine.Current switch {
                WaitForSeconds wait => Time.time + wait.seconds,
                WaitForSecondsRealtime wait => Time.realtimeSinceStartup + wait.seconds,
                _ => 0,
            };
        }
    }

    /// <summary>
    /// Waits in scaled time, so not while timeScale is 0.
    /// </summary>
    public sealed class WaitForSeconds {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForSecondsRealtime {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float time) => seconds = time;
    }

    /// <summary>
    /// Position and scale only; the world position is the parent's plus the local one.
    /// </summary>
    public class Transform : Component, IEnumerable {
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent {
            get => _parent;
            set {
                Vector3 world = position;
                _parent?.children.Remove(this);
                _parent = value;
                value?.children.Add(this);
                position = world;
            }
        }

        public Vector3 position {
            get => _parent == null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent == null ? value : value - _parent.position;
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform {
    }
}
