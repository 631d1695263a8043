// Stand-in for the Unity engine's physics: every Collider is a sphere centred on its transform.
// Raycasts and trigger messages are real; nothing moves by itself, and a FixedJoint only holds its body.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Every collider here is hit by raycasts, as with Collide.
    public enum QueryTriggerInteraction
    {
        Collide,
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public class Collider : Component
    {
        public float radius = 0.5f;

        public Rigidbody attachedRigidbody { get => gameObject.GetComponentInParent<Rigidbody>(); }

        internal bool Overlaps(Collider other)
        {
            float reach = radius + other.radius;
            return (transform.position - other.transform.position).sqrMagnitude < reach * reach;
        }
    }

    public class Rigidbody : Component
    {
    }

    public class FixedJoint : Component
    {
        public Rigidbody connectedBody;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public static class Physics
    {
        private static List<(Collider, Collider)> touching = new List<(Collider, Collider)>();

        // The nearest collider on an active object, in the mask, that the ray enters within maxDistance.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            hitInfo = default;
            Vector3 ray = direction * (1f / MathF.Sqrt(direction.sqrMagnitude));
            foreach (Collider collider in Object.FindObjectsOfType<Collider>())
            {
                if ((layerMask & (1 << collider.gameObject.layer)) == 0)
                {
                    continue;
                }
                Vector3 toCentre = collider.transform.position - origin;
                float along = Vector3.Dot(toCentre, ray);
                float aside = toCentre.sqrMagnitude - along * along;
                float radiusSquare = collider.radius * collider.radius;
                if (aside > radiusSquare)
                {
                    continue;
                }
                float distance = along - MathF.Sqrt(radiusSquare - aside);
                if (distance >= 0f && distance <= maxDistance && (hitInfo.collider == null || distance < hitInfo.distance))
                {
                    hitInfo = new RaycastHit { collider = collider, distance = distance };
                }
            }
            return hitInfo.collider != null;
        }

        // OnTriggerEnter and OnTriggerExit for the pairs that began or stopped overlapping since the last frame.
        // As in Unity, a pair whose collider was destroyed gets no OnTriggerExit.
        internal static void SendTriggers()
        {
            Collider[] colliders = Object.FindObjectsOfType<Collider>();
            List<(Collider, Collider)> now = new List<(Collider, Collider)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    // Every overlapping pair gets trigger messages here; Unity sends them only
                    // when one collider is a trigger and a Rigidbody is involved.
                    if (colliders[i].Overlaps(colliders[j]))
                    {
                        now.Add((colliders[i], colliders[j]));
                    }
                }
            }
            foreach ((Collider a, Collider b) in now)
            {
                if (!touching.Contains((a, b)))
                {
                    SendPair("OnTriggerEnter", a, b);
                }
            }
            foreach ((Collider a, Collider b) in touching)
            {
                if (!now.Contains((a, b)) && a && b)
                {
                    SendPair("OnTriggerExit", a, b);
                }
            }
            touching = now;
        }

        private static void SendPair(string message, Collider a, Collider b)
        {
            Send(message, a, b);
            Send(message, b, a);
        }

        private static void Send(string message, Collider to, Collider other)
        {
            foreach (Component component in to.gameObject.components.ToArray())
            {
                if (component is Behaviour behaviour && behaviour.isActiveAndEnabled)
                {
                    behaviour.Send(message, other);
                }
            }
        }
    }
}
