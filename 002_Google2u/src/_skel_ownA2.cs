// SKELETON (temporary, generated to let the build report missing members). The helper that owns this group replaces it with real stand-in files and deletes this file.
public partial class TorvaBexEasing { public enum EaseType { Linear, EaseInBack, EaseInExpo, EaseInOutQuad, EaseInQuad, EaseOutBack, EaseOutElastic, EaseOutExpo, EaseOutQuad } } public static partial class Extensions {}
