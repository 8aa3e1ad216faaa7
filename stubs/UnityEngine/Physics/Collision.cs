// Stand-in for Unity's Collision and ContactPoint. No contacts are simulated: whoever plays the host (the start
// or a test) builds them with the public constructors (the only additions to Unity's API) and sends them in
// OnCollisionEnter/Stay/Exit messages.
using System;

namespace UnityEngine
{
    public struct ContactPoint
    {
        private readonly Vector3 _point, _normal;
        private readonly Collider _thisCollider, _otherCollider;

        /// <summary>Stand-in addition: a contact at point (normal pointing away from otherCollider) between the two colliders.</summary>
        public ContactPoint(Vector3 point, Vector3 normal, Collider thisCollider, Collider otherCollider)
        {
            _point = point;
            _normal = normal;
            _thisCollider = thisCollider;
            _otherCollider = otherCollider;
        }

        public Vector3 point { get { return _point; } }
        public Vector3 normal { get { return _normal; } }
        public Collider thisCollider { get { return _thisCollider; } }
        public Collider otherCollider { get { return _otherCollider; } }
    }

    public class Collision
    {
        private readonly ContactPoint[] _contacts;

        /// <summary>Stand-in addition: the collision as the receiver sees it; collider is the other object's collider.</summary>
        public Collision(Collider collider, Vector3 relativeVelocity, Vector3 impulse, params ContactPoint[] contacts)
        {
            this.collider = collider;
            this.relativeVelocity = relativeVelocity;
            this.impulse = impulse;
            _contacts = contacts ?? new ContactPoint[0];
        }

        public Collider collider { get; }
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
        public Vector3 relativeVelocity { get; }
        public Vector3 impulse { get; }

        /// <summary>A new copy each call, as Unity's.</summary>
        public ContactPoint[] contacts { get { return (ContactPoint[])_contacts.Clone(); } }
    }
}
