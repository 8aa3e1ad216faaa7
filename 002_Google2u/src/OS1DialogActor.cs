using UnityEngine;

[System.Serializable]
[CreateAssetMenu]
public class OS1DialogActor : ScriptableObject {
	// Just plain ol' string name.
	public new string name;

	// Loc key for the actor's name.
	public string nameID;

	public string textVoice;

	// Set this equal to diamond chatbox color (should match big head color).
	public Color color;
	public Sprite textingPortrait;

	/// <summary>
	/// Looks up the text under the "Actors/" prefix followed by nameID, so nameID must match that
	/// table's keys.
	/// </summary>
	public string GetLocalizedName() {
	   return Utils.GetLoc("Actors/" + nameID);
	}
}
