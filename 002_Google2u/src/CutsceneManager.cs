/*
 * Makes one cutscene object active at startup. Start gathers every object tagged "cutscene" and
 * turns them all off, then SetCutscene turns back on those named after the current Cutscene value
 * and runs the leading camera's Do.
 */
using UnityEngine;

public class CutsceneManager : MonoBehaviour
{
	public Cutscene currentCutscene;
	Cutscene lastCutscene;
	GameObject[] cutscenes;
	public ButtonToCam leadingCamera;
	void Start()
	{
		// FindGameObjectsWithTag returns only active objects, so a cutscene that is inactive when
		// the scene starts is never collected here.
		cutscenes = GameObject.FindGameObjectsWithTag("cutscene");
		TurnOffAllCutscenes();
		SetCutscene(currentCutscene, leadingCamera);

	}

	void Update()
	{
		if(currentCutscene != lastCutscene)
		{
		}
		lastCutscene = currentCutscene;
	}

	void SetCutscene(Cutscene c, ButtonToCam startCam)
	{
		currentCutscene = c;
		bool foundCutscene = false;
		//find corresponding child
		foreach(GameObject g in cutscenes)
		{
			if(g.name == c.ToString())
			{
				g.SetActive(true);
				foundCutscene = true;
			}
		}

		startCam.Do();

		if(!foundCutscene)
		{
			Debug.LogWarning("Couldn't find cutscene " + c.ToString() + " in scene, are u sure there's an object here?");
		}
		else
		{
			Debug.Log("Set cutscene: " + c.ToString());
		}
	}
	void TurnOffAllCutscenes()
	{
		foreach(GameObject g in cutscenes)
		{
			g.SetActive(false);
		}
	}
}
