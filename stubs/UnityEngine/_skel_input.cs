// SKELETON (temporary, generated to let the build report missing members). The helper that owns this group replaces it with real stand-in files and deletes this file.
namespace UnityEngine {
 public partial class Input {}
 public partial class Screen {}
 public partial class Cursor {}
 public partial class SystemInfo {}
 public partial class Gizmos {}
 public partial class GUI {}
 public partial class GUILayout {}
 public partial class GUILayoutOption {}
 public partial class GUISkin : Object {}
 public partial class GUIStyle {}
 public partial class Handheld {}
 public partial class CanvasGroup : Component {}
 public partial class Canvas : Behaviour {}
 public partial struct Touch {}
 public partial struct Resolution {}
 public enum KeyCode { None, A, Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, B, BackQuote, C, Comma, D, DownArrow, F, H, L, LeftShift, N, Period, R, Return, S, Slash, Space, T, U, UpArrow, V, W, X, Z }
 public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
 public enum BatteryStatus { Unknown, Charging, Discharging, NotCharging, Full }
 public enum CursorLockMode { None, Locked, Confined }
 public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }
}
namespace UnityEngine.UI {
 public partial class Graphic : UnityEngine.Behaviour {}
 public partial class Image : Graphic {}
 public partial class Text : Graphic {}
 public partial class RawImage : Graphic {}
 public partial class Toggle : UnityEngine.Behaviour {}
 public partial class Shadow : UnityEngine.Behaviour {}
}
namespace UnityEngine.Events {
 public partial class UnityEventBase {}
 public partial class UnityEvent : UnityEventBase {}
 public partial class UnityEvent<T0> : UnityEventBase {} public partial class UnityEvent<T0,T1> : UnityEventBase {} public delegate void UnityAction(); public delegate void UnityAction<T0>(T0 a);
}
namespace UnityEngine.EventSystems {
 public partial class PointerEventData {}
 public partial class EventSystem : UnityEngine.Behaviour {}
 public partial class BaseEventData {}
 public partial class ExecuteEvents {}
 public partial struct RaycastResult {}
 public interface IPointerDownHandler {} public interface IPointerUpHandler {} public interface IPointerClickHandler {} public interface IPointerEnterHandler {} public interface IPointerExitHandler {} public interface ISubmitHandler {}
}
namespace UnityEngine.SocialPlatforms.GameCenter {
 public partial class GameCenterPlatform {}
}
