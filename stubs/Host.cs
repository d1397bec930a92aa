// Stand-in for the Unity engine, not the engine: the frame loop, time and key input. The class Host
// is not the engine's API: it is the driver through which the example and the tests do the host's
// part (run frames, hold keys, fill the inspector's fields, make prefabs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
    public static class Host {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, float due)> destroys = new List<(Object, float)>();
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), heldBefore = new HashSet<KeyCode>();
        internal static int frame;
        static float _fixedTime;
        static readonly Dictionary<(Type, string), MethodInfo> Messages = new Dictionary<(Type, string), MethodInfo>();
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// Each frame takes 1/60 s of real time.
        /// </summary>
        const float FrameTime = 1 / 60f;

        /// <summary>
        /// Holds exactly these keys in the frames that follow.
        /// </summary>
        public static void Hold(params KeyCode[] keys) {
            held.Clear();
            held.UnionWith(keys);
        }

        /// <summary>
        /// The inspector's part: sets fields, private [SerializeField] ones too, by name.
        /// </summary>
        public static void Set(Object target, params (string field, object value)[] fields) {
            foreach ((string field, object value) in fields) {
                target.GetType().GetField(field, Members).SetValue(target, value);
            }
        }

        /// <summary>
        /// A prefab: an object kept out of the scene, for Instantiate to copy.
        /// </summary>
        public static GameObject Prefab(string name) {
            GameObject prefab = new GameObject(name);
            objects.Remove(prefab);
            prefab.prefab = true;
            return prefab;
        }

        /// <summary>
        /// Empties the scene, kept objects too, and the clocks and keys: a fresh start.
        /// </summary>
        public static void Reset() {
            objects.ToList().ForEach(Remove);
            coroutines.Clear();
            destroys.Clear();
            held.Clear();
            heldBefore.Clear();
            Time.timeScale = 1;
            Time.time = Time.realtimeSinceStartup = _fixedTime = 0;
            SceneManager.Reset();
        }

        /// <summary>
        /// A pending scene load, Start, FixedUpdate and the physics step every 0.02 s of scaled time,
        /// Update, coroutines, LateUpdate, then the objects destroyed in the frame are removed.
        /// </summary>
        public static void Frame(int count = 1) {
            for (int i = 0; i < count; i++) {
                SceneManager.LoadPending();
                frame++;
                Time.deltaTime = FrameTime * Time.timeScale;
                Time.time += Time.deltaTime;
                Time.realtimeSinceStartup += FrameTime;
                foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.started)) {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
                for (_fixedTime += Time.deltaTime; _fixedTime >= Physics2D.TimeStep; _fixedTime -= Physics2D.TimeStep) {
                    Send("FixedUpdate");
                    Physics2D.Step();
                }
                Send("Update");
                foreach (Coroutine coroutine in coroutines.ToList()) {
                    if (coroutines.Contains(coroutine) && coroutine.Ready) {
                        coroutine.Step();
                    }
                }
                Send("LateUpdate");
                heldBefore.Clear();
                heldBefore.UnionWith(held);
                foreach ((Object obj, float due) in destroys.Where(d => d.due <= Time.time).ToList()) {
                    destroys.Remove((obj, due));
                    Remove(obj);
                }
            }
        }

        static List<MonoBehaviour> Behaviours() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled && b.awoke).ToList();

        static void Send(string message) {
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => b.started)) {
                if (!behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy) {
                    Call(behaviour, message);
                }
            }
        }

        /// <summary>
        /// Calls a message method, private ones too, when the behaviour's class has it.
        /// </summary>
        internal static void Call(MonoBehaviour behaviour, string message, params object[] args) {
            (Type, string) key = (behaviour.GetType(), message);
            if (!Messages.TryGetValue(key, out MethodInfo method)) {
                Messages[key] = method = key.Item1.GetMethod(message, Members);
            }
            method?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        /// <summary>
        /// Runs Awake on the object's and its children's behaviours that have not had it, when active.
        /// </summary>
        internal static void Awaken(GameObject gameObject) {
            if (!gameObject.activeInHierarchy) {
                return;
            }
            foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().Where(b => !b.awoke).ToList()) {
                behaviour.awoke = true;
                Call(behaviour, "Awake");
            }
            foreach (Transform child in gameObject.transform) {
                Awaken(child.gameObject);
            }
        }

        internal static void Remove(Object obj) {
            if (obj is null || obj.destroyed) {
                return;
            }
            obj.destroyed = true;
            if (obj is Component component) {
                component.gameObject.components.Remove(component);
            } else if (obj is GameObject gameObject) {
                foreach (Transform child in gameObject.transform) {
                    Remove(child.gameObject);
                }
                gameObject.transform.parent?.children.Remove(gameObject.transform);
                objects.Remove(gameObject);
                gameObject.components.ForEach(c => c.destroyed = true);
            }
            coroutines.RemoveAll(c => c.owner.destroyed);
        }
    }

    public static class Time {
        public static float timeScale = 1;

        public static float deltaTime { get; internal set; }

        public static float time { get; internal set; }

        public static float realtimeSinceStartup { get; internal set; }
    }

    public enum KeyCode {
        None, Space, Escape, A, D, S, W
    }

    public static class Input {
        public static bool GetKey(KeyCode key) => Host.held.Contains(key);

        public static bool GetKeyDown(KeyCode key) => GetKey(key) && !Host.heldBefore.Contains(key);

        /// <summary>
        /// Horizontal from A/D, Vertical from S/W, Jump from Space.
        /// </summary>
        public static float GetAxisRaw(string axisName) => axisName switch {
            "Horizontal" => Axis(KeyCode.D) - Axis(KeyCode.A),
            "Vertical" => Axis(KeyCode.W) - Axis(KeyCode.S),
            "Jump" => Axis(KeyCode.Space),
            _ => throw new ArgumentException("Input Axis " + axisName + " is not setup."),
        };

        static float Axis(KeyCode key) => GetKey(key) ? 1 : 0;
    }
}
