// Stand-in for Unity's Rigidbody and its enums. No physics solver: the body keeps what is set on it; forces
// and torques change its velocities by mass and force mode (inertia taken as the mass); nothing integrates
// velocity into position. position/rotation and MovePosition/MoveRotation read and write the transform.
using System;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic, ContinuousSpeculative }

    public class Rigidbody : Component
    {
        private Vector3 _velocity, _angularVelocity;
        private float _maxAngularVelocity = 7f;
        private bool _sleeping;

        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public bool detectCollisions { get; set; } = true;
        public RigidbodyConstraints constraints { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }

        /// <summary>Local space; Unity derives it from the colliders, here it starts at the origin until set.</summary>
        public Vector3 centerOfMass { get; set; }

        public Vector3 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }

        public Vector3 velocity
        {
            get { return _velocity; }
            set { _velocity = value; _sleeping = false; }
        }

        /// <summary>Radians per second, clamped to maxAngularVelocity.</summary>
        public Vector3 angularVelocity
        {
            get { return _angularVelocity; }
            set { _angularVelocity = Vector3.ClampMagnitude(value, _maxAngularVelocity); _sleeping = false; }
        }

        public float maxAngularVelocity
        {
            get { return _maxAngularVelocity; }
            set { _maxAngularVelocity = value; _angularVelocity = Vector3.ClampMagnitude(_angularVelocity, value); }
        }

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        public void MovePosition(Vector3 position)
        {
            transform.position = position;
        }

        public void MoveRotation(Quaternion rot)
        {
            transform.rotation = rot;
        }

        /// <summary>Puts the body to rest until something wakes it: its velocities are zeroed.</summary>
        public void Sleep()
        {
            _velocity = _angularVelocity = Vector3.zero;
            _sleeping = true;
        }

        public void WakeUp()
        {
            _sleeping = false;
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (!isKinematic)
            {
                velocity = _velocity + Free(Change(force, mode), 2);
            }
        }

        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force)
        {
            AddForce(new Vector3(x, y, z), mode);
        }

        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            AddForce(transform.TransformDirection(force), mode);
        }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (!isKinematic)
            {
                angularVelocity = _angularVelocity + Free(Change(torque, mode), 16);
            }
        }

        public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force)
        {
            AddTorque(new Vector3(x, y, z), mode);
        }

        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            AddTorque(transform.TransformDirection(torque), mode);
        }

        /// <summary>The force, plus the torque (position - worldCenterOfMass) x force.</summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
            AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
        }

        /// <summary>
        /// Unity's rule: a body whose center of mass lies within explosionRadius of the explosion (any distance when the
        /// radius is 0) is pushed away from the explosion point, moved down by upwardsModifier, with a force that falls off
        /// linearly from explosionForce at the explosion to 0 at the radius.
        /// </summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius,
            float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 target = worldCenterOfMass;
            float distance = Vector3.Distance(explosionPosition, target);
            if (explosionRadius > 0f && distance > explosionRadius)
            {
                return;
            }
            Vector3 dir = target - (explosionPosition - Vector3.up * upwardsModifier);
            dir = dir.sqrMagnitude > 1e-12f ? dir.normalized : Vector3.up;
            float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            AddForce(dir * (explosionForce * falloff), mode);
        }

        /// <summary>velocity + angularVelocity x (worldPoint - worldCenterOfMass).</summary>
        public Vector3 GetPointVelocity(Vector3 worldPoint)
        {
            return _velocity + Vector3.Cross(_angularVelocity, worldPoint - worldCenterOfMass);
        }

        private Vector3 Change(Vector3 v, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: return v * (Time.fixedDeltaTime / mass);
                case ForceMode.Acceleration: return v * Time.fixedDeltaTime;
                case ForceMode.Impulse: return v / mass;
                default: return v;
            }
        }

        /// <summary>Drops the components that constraints freeze; firstFlag is the X flag (2: position, 16: rotation).</summary>
        private Vector3 Free(Vector3 v, int firstFlag)
        {
            int c = (int)constraints;
            return new Vector3((c & firstFlag) != 0 ? 0f : v.x, (c & firstFlag * 2) != 0 ? 0f : v.y, (c & firstFlag * 4) != 0 ? 0f : v.z);
        }
    }
}
