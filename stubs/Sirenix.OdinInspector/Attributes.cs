// Stand-in for Odin Inspector's attributes (Sirenix.OdinInspector). A stand-in: the attributes only
// describe how an editor inspector would draw a member; no inspector exists here, so they hold their
// arguments and nothing reads them.
using System;

namespace Sirenix.OdinInspector
{
    public enum ButtonSizes { Small, Medium, Large, Gigantic }

    public enum InfoMessageType { None, Info, Warning, Error }

    public enum TitleAlignments { Left, Centered, Right, Split }

    /// <summary>Draws a method as a clickable button in the inspector.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public class ButtonAttribute : Attribute
    {
        public string Name;
        public ButtonSizes ButtonSize;

        public ButtonAttribute() { }

        public ButtonAttribute(ButtonSizes size)
        {
            ButtonSize = size;
        }
    }

    /// <summary>
    /// Odin also takes a value to compare the member with, as in ShowIf("member", value); only the
    /// member-name form exists here.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class ShowIfAttribute : Attribute
    {
        public string MemberName;
        public bool Animate;

        public ShowIfAttribute(string memberName, bool animate = true)
        {
            MemberName = memberName;
            Animate = animate;
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class HideIfAttribute : Attribute
    {
        public string MemberName;
        public bool Animate;

        public HideIfAttribute(string memberName, bool animate = true)
        {
            MemberName = memberName;
            Animate = animate;
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class DisableIfAttribute : Attribute
    {
        public string MemberName;

        public DisableIfAttribute(string memberName)
        {
            MemberName = memberName;
        }
    }

    /// <summary>
    /// Odin also has TabGroup("group", "tab") and files a bare tab name under a default tab group;
    /// here the single-name form is the only one and no group is kept.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class TabGroupAttribute : Attribute
    {
        public string TabName;

        public TabGroupAttribute(string tab)
        {
            TabName = tab;
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class BoxGroupAttribute : Attribute
    {
        public string GroupName;

        public BoxGroupAttribute(string group)
        {
            GroupName = group;
        }
    }

    /// <summary>
    /// Only the unnamed form is declared here, while Odin's HorizontalGroup also takes a group name
    /// first, as in HorizontalGroup("Split", 0.5f), and code written that way does not compile
    /// against this stub.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class HorizontalGroupAttribute : Attribute
    {
        public float Width;
        public int MarginLeft;
        public int MarginRight;
        public float Order;

        public HorizontalGroupAttribute(float width = 0f, int marginLeft = 0, int marginRight = 0, float order = 0f)
        {
            Width = width;
            MarginLeft = marginLeft;
            MarginRight = marginRight;
            Order = order;
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class TitleAttribute : Attribute
    {
        public string Title;
        public string Subtitle;
        public TitleAlignments TitleAlignment;
        public bool HorizontalLine;
        public bool Bold;

        public TitleAttribute(string title, string subtitle = null, TitleAlignments titleAlignment = TitleAlignments.Left, bool horizontalLine = true, bool bold = true)
        {
            Title = title;
            Subtitle = subtitle;
            TitleAlignment = titleAlignment;
            HorizontalLine = horizontalLine;
            Bold = bold;
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class InfoBoxAttribute : Attribute
    {
        /// <summary>The text, or "$member" naming a member whose value is shown.</summary>
        public string Message;
        public InfoMessageType InfoMessageType;
        public string VisibleIf;

        public InfoBoxAttribute(string message, InfoMessageType infoMessageType = InfoMessageType.Info, string visibleIfMemberName = null)
        {
            Message = message;
            InfoMessageType = infoMessageType;
            VisibleIf = visibleIfMemberName;
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class LabelTextAttribute : Attribute
    {
        public string Text;

        public LabelTextAttribute(string text)
        {
            Text = text;
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class ReadOnlyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All)]
    public class ShowInInspectorAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All)]
    public class DisableInEditorModeAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All)]
    public class HideInEditorModeAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All)]
    public class DisableInPlayModeAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All)]
    public class EnumToggleButtonsAttribute : Attribute { }
}
