// Stand-in for the Unity engine: trigger physics for sphere and box colliders and 2D boxes, and
// rigidbodies moved by their velocity. Every collider acts as a trigger.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Behaviour { }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public class Collider2D : Behaviour { }

    /// <summary>A box in x,y, centred on its object and scaled with it.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public enum ForceMode { Force, VelocityChange }

    public class Rigidbody : Component
    {
        public float mass = 1;
        public float drag;
        public Vector3 velocity { get; set; }
        Vector3 force;

        /// <summary>A force is applied over the next physics step; a velocity change at once, whatever the mass.</summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (mode == ForceMode.VelocityChange) velocity += force;
            else this.force += force;
        }

        internal void Step(float dt)
        {
            velocity = (velocity + force * (dt / mass)) / (1 + drag * dt);
            force = Vector3.zero;
            transform.position += velocity * dt;
        }
    }

    public static class Physics
    {
        /// <summary>Layers that never meet, as the project's collision matrix sets them.</summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
            => Engine.ignoredLayers[layer1, layer2] = Engine.ignoredLayers[layer2, layer1] = ignore;
    }

    static partial class Engine
    {
        internal static readonly bool[,] ignoredLayers = new bool[32, 32];
        static readonly List<(Behaviour, Behaviour)> contacts = new List<(Behaviour, Behaviour)>();
        static readonly List<(Behaviour, Behaviour)> contacts2D = new List<(Behaviour, Behaviour)>();

        static List<T> Live<T>() where T : Component =>
            SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>()
                .Where(c => !(c is Behaviour b) || b.enabled).ToList();

        /// <summary>Runs after FixedUpdate: moves the rigidbodies, then sends the trigger messages.</summary>
        static void PhysicsStep()
        {
            foreach (Rigidbody body in Live<Rigidbody>()) body.Step(Time.fixedDeltaTime);
            Touch(Live<Collider>().Cast<Behaviour>().ToList(), contacts, "", (a, b) =>
                !ignoredLayers[a.gameObject.layer, b.gameObject.layer] && Overlap((Collider)a, (Collider)b));
            Touch(Live<Collider2D>().Cast<Behaviour>().ToList(), contacts2D, "2D", (a, b) =>
                Overlap2D((BoxCollider2D)a, (BoxCollider2D)b));
        }

        /// <summary>
        /// Enter for a new overlap, Stay for a lasting one, Exit for one that ended between colliders
        /// still live; a collider that was deactivated or disabled leaves without a message. Pairs
        /// keep the colliders' order, so runs repeat.
        /// </summary>
        static void Touch(List<Behaviour> live, List<(Behaviour, Behaviour)> touching, string suffix, Func<Behaviour, Behaviour, bool> overlap)
        {
            var now = new List<(Behaviour, Behaviour)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                    if (live[i].gameObject != live[j].gameObject && overlap(live[i], live[j])) now.Add((live[i], live[j]));
            foreach (var pair in touching.Where(p => !now.Contains(p)).ToList())
            {
                touching.Remove(pair);
                if (live.Contains(pair.Item1) && live.Contains(pair.Item2)) Notify(pair, "OnTriggerExit" + suffix);
            }
            foreach (var pair in now)
            {
                bool entered = !touching.Contains(pair);
                if (entered) touching.Add(pair);
                Notify(pair, (entered ? "OnTriggerEnter" : "OnTriggerStay") + suffix);
            }
        }

        static void Notify((Behaviour, Behaviour) pair, string message)
        {
            foreach (var (self, other) in new[] { pair, (pair.Item2, pair.Item1) })
                if (self.gameObject.activeInHierarchy)
                    foreach (MonoBehaviour script in Scripts(self.gameObject))
                        if (script.awoken) Send(script, message, other);
        }

        static bool Overlap(Collider a, Collider b)
        {
            if (a is SphereCollider sphereA && b is SphereCollider sphereB)
                return Vector3.Distance(Center(sphereA), Center(sphereB)) <= Radius(sphereA) + Radius(sphereB);
            if (a is SphereCollider sphere) return SphereBox(sphere, (BoxCollider)b);
            if (b is SphereCollider other) return SphereBox(other, (BoxCollider)a);
            return BoxBox(ToBox((BoxCollider)a), ToBox((BoxCollider)b));
        }

        static Vector3 Center(SphereCollider s) => s.transform.TransformPoint(s.center);

        static float Radius(SphereCollider s)
        {
            Vector3 k = s.transform.lossyScale;
            return s.radius * Math.Max(Math.Abs(k.x), Math.Max(Math.Abs(k.y), Math.Abs(k.z)));
        }

        /// <summary>A box as its centre, its three turned axes and its half sizes along them.</summary>
        static (Vector3 center, Vector3[] axes, float[] half) ToBox(BoxCollider box)
        {
            Transform t = box.transform;
            Vector3 size = Vector3.Scale(box.size, t.lossyScale);
            Quaternion r = t.rotation;
            return (t.TransformPoint(box.center), new[] { r * Vector3.right, r * Vector3.up, r * Vector3.forward },
                new[] { Math.Abs(size.x) / 2, Math.Abs(size.y) / 2, Math.Abs(size.z) / 2 });
        }

        static bool SphereBox(SphereCollider sphere, BoxCollider boxCollider)
        {
            var box = ToBox(boxCollider);
            Vector3 d = Center(sphere) - box.center;
            float outside = 0;
            for (int i = 0; i < 3; i++)
            {
                float excess = Math.Abs(Vector3.Dot(d, box.axes[i])) - box.half[i];
                if (excess > 0) outside += excess * excess;
            }
            return outside <= Radius(sphere) * Radius(sphere);
        }

        /// <summary>Separating axis test: the boxes' own axes and their cross products.</summary>
        static bool BoxBox((Vector3 center, Vector3[] axes, float[] half) a, (Vector3 center, Vector3[] axes, float[] half) b)
        {
            Vector3 d = b.center - a.center;
            float Reach((Vector3 center, Vector3[] axes, float[] half) box, Vector3 axis)
                => Enumerable.Range(0, 3).Sum(i => Math.Abs(Vector3.Dot(box.axes[i], axis)) * box.half[i]);
            var axes = a.axes.Concat(b.axes).Concat(a.axes.SelectMany(x => b.axes.Select(y => Vector3.Cross(x, y))));
            return axes.Where(l => l.magnitude > 1e-6f).All(l => Math.Abs(Vector3.Dot(d, l)) <= Reach(a, l) + Reach(b, l));
        }

        static bool Overlap2D(BoxCollider2D a, BoxCollider2D b)
        {
            Vector2 d = a.transform.position - b.transform.position;
            Vector2 reach = (a.size * a.transform.lossyScale + b.size * b.transform.lossyScale) / 2;
            return Math.Abs(d.x) <= reach.x && Math.Abs(d.y) <= reach.y;
        }
    }
}
