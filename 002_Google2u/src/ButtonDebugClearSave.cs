/*
 * Button action that runs DataManager.Initialize and logs that it fired.
 */
using UnityEngine;

public class ButtonDebugClearSave : Button {
	public override void Do ()
	{
		DataManager.Initialize ();

		Debug.Log ("Button clear save");
	}
}
