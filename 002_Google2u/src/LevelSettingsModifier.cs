/*
 * Applies any mix of ambient track, hole color and music track when Do is called, each gated by
 * its own flag, and leaves values that are not flagged alone.
 */
using UnityEngine;

public class LevelSettingsModifier : MonoBehaviour
{
	#region Variables

    public bool setAmbientTrack;
    public AmbientTrack ambient;

	public bool setHoleColor;
	public Color holeColor;

    public bool setMusicTrack;
    public MusicTrack music;
    #endregion

    #region Methods
    /// <summary>
    /// Do has no guard, so every call reapplies the flagged settings.
    /// </summary>
    public void Do()
	{
        if (setAmbientTrack)
        {
            RM.musicManager.SetAmbient(ambient);
            Debug.Log("setting ambient track");
        }

        if (setHoleColor)
        {
            RM.holeMovement.SetHoleColor(holeColor);
        }

        if(setMusicTrack)
        {
            RM.musicManager.SetMusic(music);
        }
    }
	#endregion
}
