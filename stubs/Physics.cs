// Stand-in for the Unity engine, not the engine: boxes, bodies and trigger messages, with no physics
// engine behind them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public struct LayerMask {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;

        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public enum ForceMode2D {
        Force, Impulse
    }

    /// <summary>
    /// An axis-aligned box of the given size around its object's position plus the offset.
    /// </summary>
    public class Collider2D : Behaviour {
        public Vector2 size = Vector2.one;
        public Vector2 offset;
        public bool isTrigger;

        internal Vector2 min => (Vector2)transform.position + offset - size / 2;

        internal Vector2 max => (Vector2)transform.position + offset + size / 2;

        /// <summary>
        /// Boxes that only touch, within a thousandth, do not overlap.
        /// </summary>
        internal bool Overlaps(Collider2D other) =>
            min.x < other.max.x - 0.001f && other.min.x < max.x - 0.001f && min.y < other.max.y - 0.001f && other.min.y < max.y - 0.001f;
    }

    /// <summary>
    /// A body of mass 1 that the physics step moves by gravity and velocity.
    /// </summary>
    public class Rigidbody2D : Component {
        public Vector2 velocity;
        public float gravityScale = 1;
        public bool simulated = true;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) =>
            velocity += mode == ForceMode2D.Impulse ? force : force * Physics2D.TimeStep;
    }

    public static class Physics2D {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        internal const float TimeStep = 0.02f;
        static HashSet<(Collider2D, Collider2D)> _touching = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>
        /// The enabled colliders of active objects on the mask's layers that the circle reaches, triggers too.
        /// </summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask) =>
            Colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0 &&
                (new Vector2(Mathf.Clamp(point.x, c.min.x, c.max.x), Mathf.Clamp(point.y, c.min.y, c.max.y)) - point).magnitude <= radius).ToArray();

        static List<Collider2D> Colliders() =>
            Host.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();

        /// <summary>
        /// Moves each simulated body by gravity and velocity, x then y, stopping it against solid
        /// colliders; then tells both sides when a body's collider starts or stops overlapping a trigger.
        /// </summary>
        internal static void Step() {
            List<Collider2D> colliders = Colliders();
            HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
            foreach (Rigidbody2D body in Host.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Rigidbody2D>()).ToList()) {
                if (!body.simulated) {
                    continue;
                }
                body.velocity += gravity * body.gravityScale * TimeStep;
                Collider2D own = body.GetComponent<Collider2D>();
                Move(body, own, colliders, new Vector2(body.velocity.x * TimeStep, 0));
                Move(body, own, colliders, new Vector2(0, body.velocity.y * TimeStep));
                if (own == null || !own.enabled) {
                    continue;
                }
                foreach (Collider2D other in colliders) {
                    if (other.gameObject != body.gameObject && (own.isTrigger || other.isTrigger) && own.Overlaps(other)) {
                        touching.Add((own, other));
                    }
                }
            }
            HashSet<(Collider2D, Collider2D)> before = _touching;
            _touching = touching;
            foreach ((Collider2D, Collider2D) pair in touching.Except(before)) {
                Tell("OnTriggerEnter2D", pair);
            }
            foreach ((Collider2D, Collider2D) pair in before.Except(touching)) {
                Tell("OnTriggerExit2D", pair);
            }
        }

        static void Move(Rigidbody2D body, Collider2D own, List<Collider2D> colliders, Vector2 delta) {
            body.transform.position += (Vector3)delta;
            if (own == null || own.isTrigger || !own.enabled || delta.magnitude == 0) {
                return;
            }
            foreach (Collider2D wall in colliders.Where(c => !c.isTrigger && c.gameObject != body.gameObject && own.Overlaps(c))) {
                Vector3 position = body.transform.position;
                if (delta.x != 0) {
                    position.x += delta.x > 0 ? wall.min.x - own.max.x : wall.max.x - own.min.x;
                    body.velocity = new Vector2(0, body.velocity.y);
                } else {
                    position.y += delta.y > 0 ? wall.min.y - own.max.y : wall.max.y - own.min.y;
                    body.velocity = new Vector2(body.velocity.x, 0);
                }
                body.transform.position = position;
            }
        }

        static void Tell(string message, (Collider2D own, Collider2D other) pair) {
            if (pair.own.destroyed || pair.other.destroyed) {
                return;
            }
            foreach (MonoBehaviour behaviour in pair.own.gameObject.components.OfType<MonoBehaviour>().ToList()) {
                Host.Call(behaviour, message, pair.other);
            }
            foreach (MonoBehaviour behaviour in pair.other.gameObject.components.OfType<MonoBehaviour>().ToList()) {
                Host.Call(behaviour, message, pair.own);
            }
        }
    }
}
