// SKELETON (temporary, generated to let the build report missing members). The helper that owns this group replaces it with real stand-in files and deletes this file.
namespace UnityEngine {
 public partial class Object {}
 public partial class Component : Object {}
 public partial class Behaviour : Component {}
 public partial class MonoBehaviour : Behaviour {}
 public partial class GameObject : Object {}
 public partial class Transform : Component {}
 public partial class RectTransform : Transform {}
 public partial class ScriptableObject : Object {}
 public partial class YieldInstruction {}
 public partial class Coroutine : YieldInstruction {}
 public partial class WaitForSeconds : YieldInstruction {}
 public partial class WaitForSecondsRealtime {}
 public partial class WaitForEndOfFrame : YieldInstruction {}
 public partial class WaitForFixedUpdate : YieldInstruction {}
 public partial class WaitUntil {}
 public partial class WaitWhile {}
 public partial class AsyncOperation : YieldInstruction {}
 public partial class ResourceRequest : AsyncOperation {}
 public partial class Time {}
 public partial class Debug {}
 public partial class Application {}
 public partial class Resources {}
 public partial class PlayerPrefs {}
 public partial class JsonUtility {}
 public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
 public enum RuntimePlatform { Android, IPhonePlayer, LinuxPlayer, OSXPlayer, PS4, Switch, WindowsPlayer, XboxOne }
 public enum Space { World, Self }
 public enum HideFlags { None }
 [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple=true)] public class AddComponentMenuAttribute : System.Attribute { public AddComponentMenuAttribute(params object[] a){} }
 [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple=true)] public class CreateAssetMenuAttribute : System.Attribute { public CreateAssetMenuAttribute(params object[] a){} }
 [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple=true)] public class ExecuteInEditModeAttribute : System.Attribute { public ExecuteInEditModeAttribute(params object[] a){} }
 [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple=true)] public class HeaderAttribute : System.Attribute { public HeaderAttribute(params object[] a){} }
 [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple=true)] public class HideInInspectorAttribute : System.Attribute { public HideInInspectorAttribute(params object[] a){} }
 [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple=true)] public class RangeAttribute : System.Attribute { public RangeAttribute(params object[] a){} }
 [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple=true)] public class RequireComponentAttribute : System.Attribute { public RequireComponentAttribute(params object[] a){} }
 [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple=true)] public class SelectionBaseAttribute : System.Attribute { public SelectionBaseAttribute(params object[] a){} }
 [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple=true)] public class SerializeFieldAttribute : System.Attribute { public SerializeFieldAttribute(params object[] a){} }
 [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple=true)] public class SpaceAttribute : System.Attribute { public SpaceAttribute(params object[] a){} }
 [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple=true)] public class TextAreaAttribute : System.Attribute { public TextAreaAttribute(params object[] a){} }
 [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple=true)] public class TooltipAttribute : System.Attribute { public TooltipAttribute(params object[] a){} }
 [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple=true)] public class MultilineAttribute : System.Attribute { public MultilineAttribute(params object[] a){} }
 [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple=true)] public class DisallowMultipleComponentAttribute : System.Attribute { public DisallowMultipleComponentAttribute(params object[] a){} }
 [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple=true)] public class ContextMenuAttribute : System.Attribute { public ContextMenuAttribute(params object[] a){} }
}
namespace UnityEngine.SceneManagement {
 public partial class SceneManager {}
 public partial struct Scene {}
 public enum LoadSceneMode { Single, Additive }
}
