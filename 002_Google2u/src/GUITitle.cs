/*
 * Shows levelGoal as a label along the bottom of the screen, starting four seconds after Start.
 */
using UnityEngine;

public class GUITitle : MonoBehaviour {
	
	public string levelGoal;
	
	bool showText;
	
	public GUIStyle textStyle = new GUIStyle();

	// Use this for initialization
	void Start ()
	{
		Invoke("StartShowingText", 4f);
	}
	
	void OnGUI ()
	{
		
		if(showText)
			GUI.Label(new Rect(10, Screen.height - 20, 1000, 40), levelGoal, textStyle);
	}
	
	void StopShowingText()
	{
		showText = false;
	}
	
	void StartShowingText()
	{
		showText = true;
	}
}
