/// <summary>
/// How SceneTransition covers the screen: a plain fade or the glaze of falling strips.
/// </summary>
public enum TransitionType
{
    fade,
    glaze
}
