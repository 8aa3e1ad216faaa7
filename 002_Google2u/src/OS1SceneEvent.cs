/*
 * A serialized event entry that fires its UnityEvent when asked with a matching id, and only the
 * first time when once is set.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine.Events;

[Serializable]
public class OS1SceneEvent
{
	private bool _triggered;

	public UnityEvent triggerEvent;

	[DisableInPlayMode]
	[HorizontalGroup(0.66f, 0, 0, 0)]
	public string id = string.Empty;

	[HorizontalGroup(0f, 0, 0, 0)]
	[LabelText("1x")]
	public bool once = true;

	public OS1SceneEvent()
	{
		id = string.Empty;
		once = true;
	}

	public void TryInvoke(string newID)
	{
		if (newID == id)
		{
			Invoke();
		}
	}

	private void Invoke()
	{
		// _triggered blocks repeats only when once is true.
		if (!once || !_triggered)
		{
			_triggered = true;
			triggerEvent.SafeInvoke();
		}
	}
}
