// Stand-in for UnityEngine.AI.NavMeshAgent (Unity engine): walks straight toward its destination on a flat world, or to
// the walkable point nearest to it.
using System;
using System.Linq;

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        Vector3 _dest;
        public float speed { get; set; } = 3.5f;
        public float stoppingDistance { get; set; }
        public bool isStopped { get; set; }
        public Vector3 velocity { get; set; }
        public bool hasPath { get; private set; }
        public NavMeshPathStatus pathStatus => NavMesh.PathTo(destination);
        public bool isOnNavMesh => true;
        public bool isOnOffMeshLink => false;
        public Vector3 destination { get => hasPath ? _dest : transform.position; set => SetDestination(value); }

        static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0, v.z);

        public bool SetDestination(Vector3 target)
        {
            _dest = target;
            hasPath = true;
            return true;
        }

        /// <summary>
        /// This always returns true and never gives PathInvalid, unlike Unity, which returns false
        /// when no path is found.
        /// </summary>
        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            path.status = NavMesh.PathTo(targetPosition);
            return true;
        }

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            hasPath = false;
            velocity = Vector3.zero;
            return true;
        }

        /// <summary>
        /// Move drops the vertical part of offset and ignores the walkable area, unlike Unity,
        /// which keeps the agent on the NavMesh.
        /// </summary>
        public void Move(Vector3 offset) => transform.position += Flat(offset);

        // Each enabled, unstopped agent with a path moves toward it at speed (keeping its height) and faces its motion.
        internal static void StepAll(float dt)
        {
            if (dt <= 0) return;
            foreach (var a in Engine.Live<NavMeshAgent>().ToList())
            {
                if (!a.enabled) continue;
                a.velocity = Vector3.zero;
                if (a.isStopped || !a.hasPath) continue;
                var t = a.transform;
                var to = Flat(NavMesh.Nearest(a._dest) - t.position);
                float dist = to.magnitude;
                if (dist <= Math.Max(a.stoppingDistance, 1e-3f)) { a.hasPath = false; continue; }
                float step = Math.Min(a.speed * dt, dist);
                if (step <= 0) continue;
                var dir = to / dist;
                t.position += dir * step;
                a.velocity = dir * (step / dt);
                t.LookAt(t.position + dir);
            }
        }
    }
}
