// Stands in for the Unity engine: plain 2D physics of falling bodies and the boxes they land on.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        internal HashSet<Collider2D> touching = new HashSet<Collider2D>(), overlapping = new HashSet<Collider2D>();

        /// <summary>Mass 1.</summary>
        public void AddForce(Vector2 force, ForceMode2D mode) => velocity += force * Time.fixedDeltaTime;

        internal override void Copied()
        {
            touching = new HashSet<Collider2D>();
            overlapping = new HashSet<Collider2D>();
        }
    }

    /// <summary>A box of a set size around its transform.</summary>
    public class Collider2D : Behaviour
    {
        public Vector2 size = new Vector2(1, 1);
        public bool isTrigger;
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
    }

    public class PlatformEffector2D : Behaviour
    {
        public float rotationalOffset;
    }

    static class Physics2D
    {
        const float gravity = 9.81f;

        /// <summary>
        /// Each body falls, moves by its velocity and lands on the top of a solid box that it comes down
        /// onto, unless that box's effector is turned to 180.
        /// </summary>
        internal static void Step()
        {
            var colliders = Object.FindObjectsOfType<Collider2D>();
            foreach (var body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                // Every body falls with a fixed 9.81 and no gravity scale or body type, unlike
                // Unity.
                body.velocity.y -= gravity * Time.fixedDeltaTime;
                var own = body.GetComponent<Collider2D>();
                Vector3 p = body.transform.position;
                float bottomBefore = p.y - (own == null ? 0 : own.size.y / 2);
                body.transform.position = p = new Vector3(p.x + body.velocity.x * Time.fixedDeltaTime, p.y + body.velocity.y * Time.fixedDeltaTime, p.z);
                if (own == null) continue;

                var touching = new HashSet<Collider2D>();
                var overlapping = new HashSet<Collider2D>();
                foreach (var other in colliders.Where(c => c != own))
                {
                    Vector3 q = other.transform.position;
                    float top = q.y + other.size.y / 2;
                    bool acrossX = Mathf.Abs(p.x - q.x) < (own.size.x + other.size.x) / 2;
                    if (other.isTrigger)
                    {
                        // Only entering is reported here; Unity also sends OnTriggerStay2D and
                        // OnTriggerExit2D, which this code never sends.
                        if (acrossX && Mathf.Abs(p.y - q.y) < (own.size.y + other.size.y) / 2) overlapping.Add(other);
                    }
                    else if (acrossX && body.velocity.y <= 0 && bottomBefore >= top - 0.01f && p.y - own.size.y / 2 <= top
                        && !(other.GetComponent<PlatformEffector2D>()?.rotationalOffset == 180))
                    {
                        body.transform.position = p = new Vector3(p.x, top + own.size.y / 2, p.z);
                        body.velocity.y = 0;
                        touching.Add(other);
                    }
                }

                foreach (var other in touching)
                    Collide(own, other, body.touching.Contains(other) ? "OnCollisionStay2D" : "OnCollisionEnter2D");
                foreach (var other in body.touching.Where(c => !touching.Contains(c)))
                    Collide(own, other, "OnCollisionExit2D");
                foreach (var other in overlapping.Where(c => !body.overlapping.Contains(c)))
                {
                    Send(own.gameObject, "OnTriggerEnter2D", other);
                    Send(other.gameObject, "OnTriggerEnter2D", own);
                }
                body.touching = touching;
                body.overlapping = overlapping;
            }
        }

        static void Collide(Collider2D own, Collider2D other, string message)
        {
            Send(own.gameObject, message, new Collision2D { collider = other });
            Send(other.gameObject, message, new Collision2D { collider = own });
        }

        static void Send(GameObject go, string message, object argument)
        {
            if (!go) return;
            foreach (var b in go.components.OfType<MonoBehaviour>().Where(b => b.awoken).ToArray()) b.Send(message, argument);
        }
    }
}
