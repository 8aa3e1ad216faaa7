/*
 * Forwards rumble requests to RM.os1RumbleManager, using either the default intensity and duration
 * or a preset chosen by index from rumbles.
 */
using System;

using UnityEngine;

public class OS1RumbleHelper : MonoBehaviour {

	[Serializable]
	public class RumbleInfo
	{
		public float intensity;
		public float duration;
	}

	public RumbleInfo[] rumbles;

	public float intensity = 0.3f;
	public float duration = 0.2f;

	public void Rumble()
	{
		RM.os1RumbleManager.RumbleStart(intensity, duration, null);
	}

	public void RumbleIndex(int index)
	{
		// Indexes at or past the end of rumbles, or any index when the array is empty, cause no
		// rumble.
		if (rumbles.Length > 0 && index < rumbles.Length) 
		{			
			RM.os1RumbleManager.RumbleStart(rumbles [index].intensity, rumbles [index].duration, null);		
		}
	}
}
