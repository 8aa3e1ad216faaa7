/// <summary>
/// Music tracks by name: MusicManager plays the audio item "mus_" + the member's name.
/// None means no track: its callers skip it.
/// </summary>
public enum MusicTrack
{
    None,
    dustclears,
    king_full,
    levelselect,
    rapideyemovement,
    slowguitar
}
