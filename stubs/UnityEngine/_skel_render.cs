// SKELETON (temporary, generated to let the build report missing members). The helper that owns this group replaces it with real stand-in files and deletes this file.
namespace UnityEngine {
 public partial class Renderer : Component {}
 public partial class MeshRenderer : Renderer {}
 public partial class SkinnedMeshRenderer : Renderer {}
 public partial class LineRenderer : Renderer {}
 public partial class TrailRenderer : Renderer {}
 public partial class SpriteRenderer : Renderer {}
 public partial class ParticleSystemRenderer : Renderer {}
 public partial class Material : Object {}
 public partial class MaterialPropertyBlock {}
 public partial class Shader : Object {}
 public partial class Mesh : Object {}
 public partial class MeshFilter : Component {}
 public partial class Texture : Object {}
 public partial class Texture2D : Texture {}
 public partial class RenderTexture : Texture {}
 public partial class Cubemap : Texture {}
 public partial class Sprite : Object {}
 public partial class Font : Object {}
 public partial class Camera : Behaviour {}
 public partial class Light : Behaviour {}
 public partial class ParticleSystem : Component {}
 public partial class Animator : Behaviour {}
 public partial class Animation : Behaviour {}
 public partial class AnimationClip : Object {}
 public partial class AnimationState {}
 public partial class AudioSource : Behaviour {}
 public partial class AudioClip : Object {}
 public partial class AudioListener : Behaviour {}
 public partial class RenderSettings {}
 public partial class QualitySettings {}
 public partial class ParticleSystem { public partial struct EmissionModule{} public partial struct ShapeModule{} public partial struct MainModule{} }
 public enum RenderTextureFormat { ARGB32, Default, ARGBHalf }
 public enum FilterMode { Point, Bilinear, Trilinear }
 public enum DepthTextureMode { None, Depth }
 public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }
 public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }
 public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }
}
namespace UnityEngine.Playables {
 public partial class PlayableDirector : UnityEngine.Behaviour {}
}
namespace UnityEngine.Audio {
 public partial class AudioMixer : UnityEngine.Object {}
 public partial class AudioMixerGroup : UnityEngine.Object {}
}
