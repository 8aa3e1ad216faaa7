/*
 * Button action that runs once per instance: it queues levelOverride unless the level is to be
 * completed, queues the text transition, then either completes the current level or plays the
 * queued level, right away or after delay seconds.
 */
using UnityEngine;
using System.Collections;

public class ButtonLevel : Button {

	public bool completeLevelOnDo;
	
	[Scene]
	public string levelOverride;
	
	public float delay;

	public string textTransitionContent = string.Empty;
	/// <summary>
	/// Set on the first Do and never cleared, so later presses are ignored.
	/// </summary>
	bool doing;
	
	public override void Do()
	{
		if(doing == false)
		{
			doing = true;
			
			if(completeLevelOnDo == false)
			{
				if(levelOverride != string.Empty)
				{
					RM.sceneManager.OnQueueLevel(levelOverride);
				}
			}
			RM.sceneManager.QueueTextTransition(textTransitionContent);
			
			if(delay <= 0)
				DoLevelChange();
			else
			{
				StartCoroutine(PlayDelay());
			}
		}
	}
	
	IEnumerator PlayDelay()
	{
		yield return new WaitForSeconds(delay);
		DoLevelChange ();
	}
	
	void DoLevelChange()
	{
		if (completeLevelOnDo == true)
		{
			RM.sceneManager.OnLevelComplete(true);
		}
		else
		{
			RM.sceneManager.OnPlayQueuedLevel();
		}
	}

	void OnDrawGizmos () {
		Gizmos.DrawIcon(transform.position, "winGizmo.psd");
	}
}
