/// <summary>
/// The cursor CursorManager shows; a CursorHotspot names the one shown over it.
/// </summary>
public enum CursorType
{
    Normal,
    Action,
    Camera,
    Key,
    Hole,
    Hidden
}
