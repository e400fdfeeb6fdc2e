// Stand-in of the Unity engine, not the engine: navigation over a ground that is walkable everywhere.
namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        /// <summary>
        /// Unity returns false when no NavMesh point lies within maxDistance, but this stub always
        /// succeeds at the source position and ignores maxDistance and areaMask.
        /// </summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }
    }

    /// <summary>Moves straight toward its destination at speed, facing the way it goes.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public bool isStopped;
        public Vector3 velocity { get; private set; }
        Vector3? destination;

        public bool isOnNavMesh => isActiveAndEnabled;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        public void ResetPath() => destination = null;

        internal void Move(float deltaTime)
        {
            velocity = Vector3.zero;
            if (isStopped || destination == null || deltaTime <= 0f) return;
            Vector3 way = destination.Value - transform.position;
            Vector3 step = way.magnitude <= speed * deltaTime ? way : way.normalized * (speed * deltaTime);
            transform.position += step;
            velocity = step / deltaTime;
            if (step.sqrMagnitude > 0f) transform.rotation = Quaternion.LookRotation(step);
        }
    }
}
