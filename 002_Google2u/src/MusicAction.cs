/// <summary>
/// What a dialog item or fall state does to the music when it runs.
/// </summary>
public enum MusicAction
{
    None,
    StartMusic,
    StopMusic,
    Pause,
    Unpause,
    SetTrack
}
