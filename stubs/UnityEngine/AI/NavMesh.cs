// Stand-in for Unity's navigation agent (UnityEngine.AI.NavMeshAgent, NavMeshHit). No navmesh is baked: every
// point counts as on the mesh and a path is the straight line to the destination. An agent with a path moves
// along it at its speed each frame (driven by EngineHost.BeforeUpdate); the transform follows when updatePosition.
using System;
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
    }

    public class NavMeshAgent : Behaviour
    {
        private static readonly List<NavMeshAgent> moving = new List<NavMeshAgent>();

        private Vector3 _position, _destination;
        private bool _hasPath;

        public float speed { get; set; } = 3.5f;
        public bool updatePosition { get; set; } = true;
        public bool updateRotation { get; set; } = true;

        /// <summary>Only an enabled agent in an active object has a path; disabling it drops the path.</summary>
        public bool hasPath { get { return _hasPath && isActiveAndEnabled; } }

        /// <summary>The agent's simulated position: the transform's while updatePosition, else its own.</summary>
        private Vector3 Position { get { return updatePosition ? transform.position : _position; } }

        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            if (!_hasPath)
            {
                _position = transform.position;
            }
            _destination = target;
            _hasPath = true;
            if (!moving.Contains(this))
            {
                moving.Add(this);
            }
            EngineHost.BeforeUpdate -= Tick;
            EngineHost.BeforeUpdate += Tick;
            return true;
        }

        /// <summary>Looks maxDistance ahead along the path; true when the path ends before that (hit at its end).</summary>
        public bool SamplePathPosition(int areaMask, float maxDistance, out NavMeshHit hit)
        {
            Vector3 from = Position, to = hasPath ? _destination : from;
            hit = new NavMeshHit { position = Vector3.MoveTowards(from, to, maxDistance) };
            return Vector3.Distance(from, to) <= maxDistance;
        }

        private static void Tick()
        {
            foreach (NavMeshAgent agent in moving.ToArray())
            {
                if (agent == null || !agent.hasPath)
                {
                    if ((object)agent != null)
                    {
                        agent._hasPath = false;
                    }
                    moving.Remove(agent);
                }
                else
                {
                    agent.Move();
                }
            }
            if (moving.Count == 0)
            {
                EngineHost.BeforeUpdate -= Tick;
            }
        }

        private void Move()
        {
            Vector3 from = Position;
            _position = Vector3.MoveTowards(from, _destination, speed * Time.deltaTime);
            Vector3 step = _position - from;
            if (updatePosition)
            {
                transform.position = _position;
            }
            step.y = 0f;
            if (updateRotation && step.sqrMagnitude > 1e-12f)
            {
                transform.rotation = Quaternion.LookRotation(step);
            }
            _hasPath = _position != _destination;
        }
    }
}
