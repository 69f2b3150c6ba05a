// A stand-in for Unity's physics, camera and renderers, written for this game's scripts: not Unity's
// code. Colliders are axis-aligned boxes (rotation is ignored); there are no rigidbodies.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = new Vector3(1, 1, 1);

        internal (Vector3 min, Vector3 max) Bounds
        {
            get
            {
                var scale = transform.localScale;
                var middle = transform.position + Vector3.Scale(center, scale);
                var half = Vector3.Scale(size, scale) / 2;
                return (middle - half, middle + half);
            }
        }
    }

    public class Collision
    {
        public Collider collider;
    }

    public static class Physics
    {
        internal static HashSet<(BoxCollider, BoxCollider)> contacts = new HashSet<(BoxCollider, BoxCollider)>();

        static List<BoxCollider> Boxes() => Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<BoxCollider>()).ToList();

        /// <summary>The nearest box that the ray enters, skipping layer 2 (Ignore Raycast).</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity)
        {
            hit = default;
            foreach (var box in Boxes().Where(b => b.gameObject.layer != 2))
            {
                var (min, max) = box.Bounds;
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                for (int i = 0; i < 3; i++)
                {
                    float o = ray.origin[i], d = ray.direction[i];
                    if (d == 0)
                    {
                        if (o < min[i] || o > max[i]) exit = float.NegativeInfinity;
                        continue;
                    }
                    float t1 = (min[i] - o) / d, t2 = (max[i] - o) / d;
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                if (enter >= 0 && enter <= exit && enter <= maxDistance)
                {
                    maxDistance = enter;
                    hit = new RaycastHit { point = ray.origin + ray.direction * enter, distance = enter, collider = box };
                }
            }
            return hit.collider != null;
        }

        /// <summary>
        /// Boxes that overlap strictly on all three axes get the Enter messages, and Exit when they
        /// part; pairs with a destroyed or inactive box drop with no message.
        /// </summary>
        internal static void Step()
        {
            var boxes = Boxes();
            var now = new HashSet<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    var (a, b) = (boxes[i].Bounds, boxes[j].Bounds);
                    if (Enumerable.Range(0, 3).All(k => a.min[k] < b.max[k] && b.min[k] < a.max[k]))
                        now.Add((boxes[i], boxes[j]));
                }
            foreach (var pair in now.Except(contacts)) Tell(pair, "Enter");
            foreach (var pair in contacts.Except(now).Where(p => boxes.Contains(p.Item1) && boxes.Contains(p.Item2))) Tell(pair, "Exit");
            contacts = now;
        }

        /// <summary>
        /// Messages go to both boxes with no rigidbody check; Unity sends collision and trigger
        /// messages only when at least one side has a Rigidbody.
        /// </summary>
        static void Tell((BoxCollider a, BoxCollider b) pair, string phase)
        {
            bool trigger = pair.a.isTrigger || pair.b.isTrigger;
            foreach (var (self, other) in new[] { (pair.a, pair.b), (pair.b, pair.a) })
                foreach (var c in self.gameObject.components.ToList())
                    if (trigger) c.Send("OnTrigger" + phase, other);
                    else c.Send("OnCollision" + phase, new Collision { collider = other });
        }
    }

    /// <summary>Moves its transform; a downward move stops on the top of a collider below.</summary>
    public class CharacterController : Component
    {
        public bool isGrounded { get; private set; }

        public void Move(Vector3 motion)
        {
            var from = transform.position;
            RaycastHit hit = default;
            isGrounded = motion.y < 0 && Physics.Raycast(new Ray(from + new Vector3(motion.x, 0, motion.z), new Vector3(0, -1, 0)), out hit)
                && hit.distance <= -motion.y;
            if (isGrounded) motion.y = -hit.distance;
            transform.position = from + motion;
        }
    }

    /// <summary>A perspective camera on a 1280 x 720 screen, field of view 60.</summary>
    public class Camera : Component
    {
        public int pixelWidth => 1280;
        public int pixelHeight => 720;

        public Ray ScreenPointToRay(Vector3 pos)
        {
            float half = pixelHeight / 2f, tan = MathF.Tan(MathF.PI / 6);
            var direction = new Vector3((pos.x - pixelWidth / 2f) / half * tan, (pos.y - half) / half * tan, 1);
            return new Ray(transform.position, transform.rotation * direction);
        }
    }

    public class Material
    {
        public string name;
        public Vector2 mainTextureScale;
        public Material(string name) { this.name = name; }
    }

    public class MeshRenderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true once set, and nothing is emitted; in Unity, isPlaying turns false
        /// when a non-looping system finishes.
        /// </summary>
        public void Play() => isPlaying = true;
    }
}
