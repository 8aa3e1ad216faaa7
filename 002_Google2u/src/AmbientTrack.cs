/// <summary>
/// Ambience beds by name: MusicManager plays the audio item "amb_" + the member's name; none plays nothing.
/// </summary>
public enum AmbientTrack
{
    none
}
