/// <summary>
/// A Drawstring's state; each has its own spring length.
/// </summary>
public enum DrawstringState
{
    Idle,
    Active,
    Disabled
}
