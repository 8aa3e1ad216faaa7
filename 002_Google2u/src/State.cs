/// <summary>
/// What an AIBehavior creature is doing: roaming, or hopping toward its chase goal.
/// </summary>
public enum State
{
    Wander,
    Chase
}
