/*
 * Holds scene events and forwards an id to each of them; the static Invoke broadcasts an id to
 * every database that FindObjectsOfType returns.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OS1SceneEventDatabase : MonoBehaviour
{
	public List<OS1SceneEvent> events = new List<OS1SceneEvent>();

	public void TryInvoke(string newID)
	{
		for (int i = 0; i < events.Count; i++)
		{
			events[i].TryInvoke(newID);
		}
	}

	public static void Invoke(string sceneEventID)
	{
		OS1SceneEventDatabase[] databases = UnityEngine.Object.FindObjectsOfType<OS1SceneEventDatabase>();
		for (int i = 0; i < databases.Length; i++)
		{
			databases[i].TryInvoke(sceneEventID);
		}
	}
}
