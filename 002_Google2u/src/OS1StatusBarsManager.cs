/*
 * Registers itself in RM and returns the first status bar whose type matches the request, or null
 * when none does.
 */
using System;
using UnityEngine;

public class OS1StatusBarsManager : MonoBehaviour
{
	public enum Type
	{
		BossHP,
		PlayerHP
	}

	[Serializable]
	public class Bar
	{
		public OS1StatusBars statusBar;

		public Type barType;
	}

	public Bar[] bars;

	private void Start()
	{
		RM.os1StatusBars = this;
	}

	public OS1StatusBars GetBar(Type t)
	{
		for (int i = 0; i < bars.Length; i++)
		{
			if (bars[i].barType == t)
			{
				return bars[i].statusBar;
			}
		}
		return null;
	}
}
