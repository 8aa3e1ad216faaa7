/*
 * A Button subclass whose Start and Update do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelPerspButton : Button
{
	void Start ()
	{
		
	}

	void Update ()
	{

	}
}
