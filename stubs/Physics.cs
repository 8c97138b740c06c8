// Stand-in for the Unity engine: sphere colliders, rigid bodies on the ground plane y = 0, rays and triggers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal Vector3 worldCenter => transform.position + transform.rotation * center;
    }

    public enum ForceMode { Acceleration, Impulse }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float drag;
        public bool isKinematic, useGravity = true;

        // Changes the velocity (of a mass of 1) at once; the body moves in the fixed step.
        public void AddForce(Vector3 force, ForceMode mode) =>
            velocity += mode == ForceMode.Impulse ? force : force * Time.fixedDeltaTime;

        internal void Step()
        {
            if (isKinematic) return;
            if (useGravity) velocity.y -= 9.81f * Time.fixedDeltaTime;
            var p = transform.position + velocity * Time.fixedDeltaTime;
            if (p.y < 0) { p.y = 0; velocity.y = 0; }
            transform.position = p;
            velocity = velocity * Math.Max(0, 1 - drag * Time.fixedDeltaTime);
        }
    }

    public struct RaycastHit
    {
        public Transform transform;
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new();

        static List<SphereCollider> Colliders() => Object.FindObjectsOfType<SphereCollider>().ToList();

        // The nearest collider along the ray; one that the ray starts inside is not hit.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            var d = direction.normalized;
            foreach (var c in Colliders())
            {
                var toCenter = c.worldCenter - origin;
                float along = toCenter.x * d.x + toCenter.y * d.y + toCenter.z * d.z;
                float offAxis = toCenter.magnitude * toCenter.magnitude - along * along;
                if (toCenter.magnitude <= c.radius || offAxis > c.radius * c.radius) continue;
                float distance = along - MathF.Sqrt(c.radius * c.radius - offAxis);
                if (distance < 0 || distance > maxDistance) continue;
                maxDistance = distance;
                hitInfo.transform = c.transform;
            }
            return hitInfo.transform != null;
        }

        // Bodies move, then each trigger hears OnTriggerEnter from the colliders that entered it.
        internal static void Simulate()
        {
            foreach (var body in Object.FindObjectsOfType<Rigidbody>())
                body.Step();
            var now = new HashSet<(Collider, Collider)>();
            var colliders = Colliders();
            // Only the trigger's object hears OnTriggerEnter, no Rigidbody is needed, and there is
            // no OnTriggerStay or OnTriggerExit. Unity sends OnTriggerEnter to both objects, and
            // only when one of them has a Rigidbody.
            foreach (var trigger in colliders.Where(c => c.isTrigger))
                foreach (var other in colliders.Where(c => c.gameObject != trigger.gameObject
                    && Vector3.Distance(c.worldCenter, trigger.worldCenter) < c.radius + trigger.radius))
                    if (now.Add((trigger, other)) && !touching.Contains((trigger, other)))
                        trigger.gameObject.Send("OnTriggerEnter", other);
            touching = now;
        }
    }
}
