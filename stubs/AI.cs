// Stand-in for the Unity engine: navigation on the walkable ground, the plane y = 0.
using System;

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public static class NavMesh
    {
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = new Vector3(sourcePosition.x, 0, sourcePosition.z) };
            return Math.Abs(sourcePosition.y) <= maxDistance;
        }
    }

    // Walks straight toward its destination at its speed, each frame after the Updates.
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        Vector3? destination;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        internal void Move()
        {
            if (destination is Vector3 to)
                transform.position = Vector3.Distance(transform.position, to) <= speed * Time.deltaTime
                    ? to : transform.position + (to - transform.position).normalized * (speed * Time.deltaTime);
        }
    }
}
