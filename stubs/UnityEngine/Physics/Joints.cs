// Stand-in for Unity's joints (Joint, HingeJoint, SpringJoint, FixedJoint, CharacterJoint, ConfigurableJoint)
// and their settings structs. No physics solver: joints keep their settings. HingeJoint.angle is measured from
// the rotations of the body and its connected body (or the world).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Joints keep their settings and nothing else happens: unlike in Unity, no joint moves its
    /// bodies or applies limits, drives or springs, and breakForce never breaks one.
    /// </summary>
    public enum ConfigurableJointMotion { Locked, Limited, Free }

    public struct JointLimits
    {
        public float min { get; set; }
        public float max { get; set; }
    }

    public struct SoftJointLimit
    {
        public float limit { get; set; }
    }

    public struct JointDrive
    {
        public float positionSpring { get; set; }
        public float positionDamper { get; set; }
        public float maximumForce { get; set; }
    }

    public class Joint : Component
    {
        private Rigidbody _connectedBody;
        private Vector3 _anchor, _connectedAnchor;
        private bool _autoConfigure = true, _connectedAnchorSet, _restSet;
        private Quaternion _restRotation;

        public Vector3 axis { get; set; } = Vector3.right;
        public float breakForce { get; set; } = float.PositiveInfinity;
        public bool enableCollision { get; set; }

        public Rigidbody connectedBody
        {
            get { return _connectedBody; }
            set { _connectedBody = value; _restSet = false; if (_autoConfigure) _connectedAnchorSet = false; }
        }

        public Vector3 anchor
        {
            get { return _anchor; }
            set { _anchor = value; if (_autoConfigure) _connectedAnchorSet = false; }
        }

        /// <summary>
        /// In the connected body's space (world space without one). While autoConfigureConnectedAnchor is on it is taken,
        /// when first needed, as the anchor's current position.
        /// </summary>
        public Vector3 connectedAnchor
        {
            get
            {
                if (!_connectedAnchorSet)
                {
                    Vector3 world = transform.TransformPoint(_anchor);
                    _connectedAnchor = _connectedBody != null ? _connectedBody.transform.InverseTransformPoint(world) : world;
                    _connectedAnchorSet = true;
                }
                return _connectedAnchor;
            }
            set { _connectedAnchor = value; _connectedAnchorSet = true; }
        }

        public bool autoConfigureConnectedAnchor
        {
            get { return _autoConfigure; }
            set
            {
                if (!value)
                {
                    _connectedAnchor = connectedAnchor;
                }
                _autoConfigure = value;
            }
        }

        /// <summary>The body's rotation relative to the connected body (or the world).</summary>
        private Quaternion Relative()
        {
            Quaternion other = _connectedBody != null ? _connectedBody.transform.rotation : Quaternion.identity;
            return Quaternion.Inverse(other) * transform.rotation;
        }

        /// <summary>Signed degrees (-180..180) turned about the axis since the rest pose, taken when first measured.</summary>
        protected float AngleAboutAxis()
        {
            Quaternion now = Relative();
            if (!_restSet)
            {
                _restRotation = now;
                _restSet = true;
            }
            Quaternion d = now * Quaternion.Inverse(_restRotation);
            Vector3 a = (_restRotation * axis).normalized;
            float angle = 2f * Mathf.Atan2(d.x * a.x + d.y * a.y + d.z * a.z, d.w) * Mathf.Rad2Deg;
            return Mathf.Repeat(angle + 180f, 360f) - 180f;
        }
    }

    public class HingeJoint : Joint
    {
        public JointLimits limits { get; set; }
        public bool useLimits { get; set; }
        public bool useSpring { get; set; }

        /// <summary>
        /// Unlike Unity, the angle is read from the two transforms, and the rest pose is taken at
        /// the first read after connectedBody is set rather than when the joint is created.
        /// </summary>
        public float angle { get { return AngleAboutAxis(); } }
    }

    public class SpringJoint : Joint
    {
        public float spring { get; set; } = 10f;
        public float damper { get; set; } = 0.2f;
        public float minDistance { get; set; }
        public float maxDistance { get; set; }
    }

    public class FixedJoint : Joint
    {
    }

    public class CharacterJoint : Joint
    {
    }

    public class ConfigurableJoint : Joint
    {
        public ConfigurableJointMotion xMotion { get; set; } = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion yMotion { get; set; } = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion zMotion { get; set; } = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion angularXMotion { get; set; } = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion angularYMotion { get; set; } = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion angularZMotion { get; set; } = ConfigurableJointMotion.Free;
        public SoftJointLimit linearLimit { get; set; }
        public JointDrive yDrive { get; set; }
        public Vector3 secondaryAxis { get; set; } = Vector3.up;
        public Vector3 targetAngularVelocity { get; set; }
    }
}
