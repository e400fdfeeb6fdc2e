// Stand-in of the Unity engine, not the engine: box colliders, bodies, queries and the camera.
using System;
using System.Linq;

namespace UnityEngine
{
    /// <summary>An axis-aligned box of size around its transform's position.</summary>
    public class Collider : Behaviour
    {
        public Vector3 size = new Vector3(1, 1, 1);
        public bool isTrigger;

        float[] Offset(Vector3 point) => new[] { point.x - transform.position.x, point.y - transform.position.y, point.z - transform.position.z };
        float[] Half => new[] { size.x / 2, size.y / 2, size.z / 2 };

        internal bool Overlaps(Collider other)
        {
            float[] offset = Offset(other.transform.position), half = Half, otherHalf = other.Half;
            return Enumerable.Range(0, 3).All(i => Math.Abs(offset[i]) <= half[i] + otherHalf[i]);
        }

        internal float DistanceTo(Vector3 point)
        {
            float[] offset = Offset(point), half = Half;
            return new Vector3(Math.Max(Math.Abs(offset[0]) - half[0], 0), Math.Max(Math.Abs(offset[1]) - half[1], 0), Math.Max(Math.Abs(offset[2]) - half[2], 0)).magnitude;
        }

        /// <summary>Distance along the ray to the box, 0 from inside it, infinity when missed.</summary>
        internal float Enter(Vector3 origin, Vector3 direction)
        {
            float[] offset = Offset(origin), half = Half, d = { direction.x, direction.y, direction.z };
            float near = 0f, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (d[i] == 0f)
                {
                    if (Math.Abs(offset[i]) > half[i]) return float.PositiveInfinity;
                    continue;
                }
                float a = (-half[i] - offset[i]) / d[i], b = (half[i] - offset[i]) / d[i];
                near = Math.Max(near, Math.Min(a, b));
                far = Math.Min(far, Math.Max(a, b));
            }
            return near <= far ? near : float.PositiveInfinity;
        }
    }

    public class CharacterController : Collider
    {
        /// <summary>
        /// Move only adds the motion to the position, passing through every collider; Unity's
        /// CharacterController.Move stops and slides against colliders.
        /// </summary>
        public void Move(Vector3 motion) => transform.position += motion;
    }

    public enum ForceMode { Impulse }

    public class Rigidbody : Component
    {
        public Vector3 linearVelocity;
        public float mass = 1f;

        public void AddForce(Vector3 force, ForceMode mode) => linearVelocity += force / mass;
    }

    public static class Physics
    {
        static System.Collections.Generic.IEnumerable<Collider> OnLayers(int layerMask) =>
            Engine.Live<Collider>().Where(c => (layerMask >> c.gameObject.layer & 1) != 0);

        public static bool CheckSphere(Vector3 position, float radius, int layerMask) =>
            OnLayers(layerMask).Any(c => c.DistanceTo(position) <= radius);

        /// <summary>
        /// A ray starting inside a box hits it at distance 0 here, unlike Unity, whose raycasts do
        /// not detect colliders that contain the origin.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) =>
            OnLayers(layerMask).Any(c => c.Enter(origin, direction.normalized) <= maxDistance);

        public static bool Raycast(Ray ray, float maxDistance, int layerMask) => Raycast(ray.origin, ray.direction, maxDistance, layerMask);
    }

    /// <summary>A perspective camera looking along its transform's forward.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        float TanHalf => MathF.Tan(fieldOfView * MathF.PI / 360f);
        float Aspect => (float)Screen.width / Screen.height;

        public Ray ScreenPointToRay(Vector3 pos)
        {
            var local = new Vector3((pos.x / Screen.width * 2 - 1) * TanHalf * Aspect, (pos.y / Screen.height * 2 - 1) * TanHalf, 1);
            return new Ray(transform.position, transform.rotation * local);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3((p.x / (p.z * TanHalf * Aspect) + 1) / 2, (p.y / (p.z * TanHalf) + 1) / 2, p.z);
        }
    }
}
