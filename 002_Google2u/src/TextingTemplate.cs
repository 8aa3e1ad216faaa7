/*
 * Acts as a scene marker: Start hides its own renderer and collider. StartConversation hands its
 * block, actors, transform, close event and quack-back chance to the first TextingManager found,
 * but only while that manager's window is closed.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class TextingTemplate : MonoBehaviour
{
	private void Start()
	{
		if (base.GetComponent<Renderer>())
		{
			base.GetComponent<Renderer>().enabled = false;
		}
		if (base.GetComponent<Collider>())
		{
			base.GetComponent<Collider>().enabled = false;
		}
	}

	public void StartConversation()
	{
		TextingManager textingManager = UnityEngine.Object.FindObjectOfType<TextingManager>();
		if (!textingManager.GetIsOpen())
		{
			textingManager.SetQuackBackChance(this.quackBackChance);
			textingManager.StartConversation(this.block, this.rightActor, this.leftActor, base.transform, this.endingEvent);
		}
	}

	public OS1DialogBlock block;

	public OS1DialogActor rightActor;

	public OS1DialogActor leftActor;

	[HideInInspector]
	public Google2u.Messages.rowIds conversationStartMessage;

	public UnityEvent endingEvent;

	[HideInInspector]
	public Sprite ownerPortrait;

	[HideInInspector]
	public Sprite otherPortrait;

	/// <summary>
	/// Copied into the manager at each start. A random draw at or below this value makes the other
	/// side quack back.
	/// </summary>
	[Range(0f, 1f)]
	public float quackBackChance = 0.33f;
}
