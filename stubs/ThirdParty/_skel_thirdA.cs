// SKELETON (temporary, generated to let the build report missing members). The helper that owns this group replaces it with real stand-in files and deletes this file.
namespace Sirenix.OdinInspector {
 [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple=true)] public class ButtonAttribute : System.Attribute { public ButtonAttribute(params object[] a){} public string Name; }
 [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple=true)] public class ShowIfAttribute : System.Attribute { public ShowIfAttribute(params object[] a){} }
 [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple=true)] public class HideIfAttribute : System.Attribute { public HideIfAttribute(params object[] a){} }
 [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple=true)] public class TabGroupAttribute : System.Attribute { public TabGroupAttribute(params object[] a){} }
 [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple=true)] public class BoxGroupAttribute : System.Attribute { public BoxGroupAttribute(params object[] a){} }
 [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple=true)] public class TitleAttribute : System.Attribute { public TitleAttribute(params object[] a){} }
 [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple=true)] public class ReadOnlyAttribute : System.Attribute { public ReadOnlyAttribute(params object[] a){} }
 [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple=true)] public class InfoBoxAttribute : System.Attribute { public InfoBoxAttribute(params object[] a){} }
 [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple=true)] public class ShowInInspectorAttribute : System.Attribute { public ShowInInspectorAttribute(params object[] a){} }
 [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple=true)] public class HorizontalGroupAttribute : System.Attribute { public HorizontalGroupAttribute(params object[] a){} }
 [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple=true)] public class DisableInEditorModeAttribute : System.Attribute { public DisableInEditorModeAttribute(params object[] a){} }
 [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple=true)] public class HideInEditorModeAttribute : System.Attribute { public HideInEditorModeAttribute(params object[] a){} }
 [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple=true)] public class DisableInPlayModeAttribute : System.Attribute { public DisableInPlayModeAttribute(params object[] a){} }
 [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple=true)] public class DisableIfAttribute : System.Attribute { public DisableIfAttribute(params object[] a){} }
 [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple=true)] public class LabelTextAttribute : System.Attribute { public LabelTextAttribute(params object[] a){} }
 [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple=true)] public class EnumToggleButtonsAttribute : System.Attribute { public EnumToggleButtonsAttribute(params object[] a){} }
 public enum ButtonSizes { Small, Medium, Large, Gigantic } public enum InfoMessageType { None, Info, Warning, Error } public enum TitleAlignments { Left, Centered, Right, Split }
}
namespace InControl { public partial class PlayerAction {} public partial class PlayerActionSet {} public partial class PlayerTwoAxisAction {} public partial class InputManager {} public partial class InControlManager : UnityEngine.MonoBehaviour {} public partial class InputDevice{} public partial class OneAxisInputControl {} }
namespace I2.Loc { public partial class LocalizationManager {} public partial class Localize : UnityEngine.MonoBehaviour {} }
public partial class SuperTextMesh : UnityEngine.MonoBehaviour {} public partial class STMTextInfo {}
public partial class AudioObject : UnityEngine.MonoBehaviour {} public partial class AudioController : SingletonMonoBehaviour<AudioController> {} public partial class AudioItem {} public partial class SingletonMonoBehaviour<T> : UnityEngine.MonoBehaviour where T : UnityEngine.MonoBehaviour {}
