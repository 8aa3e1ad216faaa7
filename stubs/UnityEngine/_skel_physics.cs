// SKELETON (temporary, generated to let the build report missing members). The helper that owns this group replaces it with real stand-in files and deletes this file.
namespace UnityEngine {
 public partial class Rigidbody : Component {}
 public partial class Collider : Component {}
 public partial class BoxCollider : Collider {}
 public partial class SphereCollider : Collider {}
 public partial class CapsuleCollider : Collider {}
 public partial class MeshCollider : Collider {}
 public partial class WheelCollider : Collider {}
 public partial class Joint : Component {}
 public partial class CharacterJoint : Joint {}
 public partial class ConfigurableJoint : Joint {}
 public partial class FixedJoint : Joint {}
 public partial class HingeJoint : Joint {}
 public partial class SpringJoint : Joint {}
 public partial class Collision {}
 public partial class PhysicMaterial : Object {}
 public partial class Physics {}
 public partial struct RaycastHit {}
 public partial struct ContactPoint {}
 public partial struct LayerMask {}
 public partial struct JointSpring {}
 public partial struct JointLimits {}
 public partial struct JointMotor {}
 public partial struct SoftJointLimit {}
 public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
 public enum RigidbodyConstraints { None, FreezePositionY, FreezeRotation }
 public enum CollisionDetectionMode { Discrete, Continuous }
 public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }
 public enum ConfigurableJointMotion { Locked, Limited, Free }
 public enum PhysicMaterialCombine { Average, Multiply, Minimum, Maximum }
}
namespace UnityEngine.AI {
 public partial class NavMeshAgent : UnityEngine.Behaviour {}
 public partial class NavMesh {}
}
