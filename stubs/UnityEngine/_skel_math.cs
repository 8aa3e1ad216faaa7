// SKELETON (temporary, generated to let the build report missing members). The helper that owns this group replaces it with real stand-in files and deletes this file.
namespace UnityEngine {
 public partial struct Vector2 {}
 public partial struct Vector3 {}
 public partial struct Vector4 {}
 public partial struct Vector2Int {}
 public partial struct Vector3Int {}
 public partial struct Quaternion {}
 public partial struct Color {}
 public partial struct Color32 {}
 public partial struct Matrix4x4 {}
 public partial struct Bounds {}
 public partial struct Rect {}
 public partial struct Plane {}
 public partial struct Ray {}
 public partial struct Keyframe {}
 public partial class Mathf {}
 public partial class AnimationCurve {}
 public partial class Gradient {}
 public partial class Random {}
 public partial class GeometryUtility {}
 public partial class ColorUtility {}
 public enum WrapMode { Default, Once, Loop, Clamp, PingPong, ClampForever }
}
