// Stand-in for the Unity engine: plain box physics, no physics engine.
using System;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    /// <summary>
    /// Stays empty: unlike Unity's, it carries no point, normal, distance or collider, and Raycast
    /// fills in nothing.
    /// </summary>
    public struct RaycastHit
    {
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public abstract class Collider : Component
    {
        public bool isTrigger;

        internal abstract Vector3 Min { get; }
        internal abstract Vector3 Max { get; }

        internal bool Overlaps(Collider other)
        {
            Vector3 a = Min, b = Max, c = other.Min, d = other.Max;
            return a.x < d.x && c.x < b.x && a.y < d.y && c.y < b.y && a.z < d.z && c.z < b.z;
        }
    }

    /// <summary>A box around the object's position, scaled with it.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        private Vector3 Half
        {
            get
            {
                // Only scale counts here, so unlike Unity's box, this one never turns with the
                // object's rotation.
                Vector3 s = transform.localScale;
                return new Vector3(size.x * s.x, size.y * s.y, size.z * s.z) * 0.5f;
            }
        }

        private Vector3 Center
        {
            get
            {
                Vector3 s = transform.localScale;
                return transform.position + new Vector3(center.x * s.x, center.y * s.y, center.z * s.z);
            }
        }

        internal override Vector3 Min => Center - Half;
        internal override Vector3 Max => Center + Half;
    }

    /// <summary>A 1 wide, 2 high box with its pivot at the feet.</summary>
    public class CharacterController : Collider
    {
        private const float Radius = 0.5f, Height = 2.0f;

        internal override Vector3 Min => transform.position - new Vector3(Radius, 0, Radius);
        internal override Vector3 Max => transform.position + new Vector3(Radius, Height, Radius);

        /// <summary>Moves, and where it ends inside a solid collider, sets it on top of it.</summary>
        public void Move(Vector3 motion)
        {
            // Unity's Move sweeps, slides and returns collision flags. This one takes the whole
            // step, then lifts the controller onto each solid box it ends inside.
            transform.position += motion;
            foreach (BoxCollider solid in Engine.Active<BoxCollider>())
            {
                if (solid.isTrigger || !Overlaps(solid))
                    continue;
                Vector3 p = transform.position;
                p.y = solid.Max.y;
                transform.position = p;
            }
        }
    }

    public static class Physics
    {
        /// <summary>Whether a solid collider on the mask's layers lies within reach; a hit at distance 0 counts.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = new RaycastHit();
            foreach (BoxCollider box in Engine.Active<BoxCollider>())
                if (!box.isTrigger && (layerMask & (1 << box.gameObject.layer)) != 0 && Hits(ray, box, maxDistance))
                    return true;
            return false;
        }

        private static bool Hits(Ray ray, BoxCollider box, float maxDistance)
        {
            float[] origin = { ray.origin.x, ray.origin.y, ray.origin.z };
            float[] direction = { ray.direction.x, ray.direction.y, ray.direction.z };
            Vector3 low = box.Min, high = box.Max;
            float[] min = { low.x, low.y, low.z }, max = { high.x, high.y, high.z };
            float near = 0, far = maxDistance;
            for (int i = 0; i < 3; i++)
            {
                if (direction[i] == 0)
                {
                    if (origin[i] < min[i] || origin[i] > max[i])
                        return false;
                    continue;
                }
                float a = (min[i] - origin[i]) / direction[i], b = (max[i] - origin[i]) / direction[i];
                near = Math.Max(near, Math.Min(a, b));
                far = Math.Min(far, Math.Max(a, b));
            }
            return near <= far;
        }
    }
}
