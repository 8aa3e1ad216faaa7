/*
 * Once GUIReady is set, shows a grid of level images through IMGUI, and on the next Update loads
 * the scene whose build index is the selected cell plus 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelSelect : MonoBehaviour
{
	public GUIStyle levelSelectStyle;
	public Texture[] images;
	public bool GUIReady;
	public int xCount = 4;

	private int selGridInt = -1;
	private int margin = 25;

	private void Start()
	{
		selGridInt = -1;
	}

	private void OnGUI()
	{
		if (GUIReady)
		{
			selGridInt = GUI.SelectionGrid(new Rect(margin, margin, xCount * 256, Screen.height - margin - 256), selGridInt, images, xCount, levelSelectStyle);
		}
	}

	private void KickOffGUI()
	{
		GUIReady = true;
	}

	private void Update()
	{
		if (selGridInt >= 0)
		{
			SceneManager.LoadScene(selGridInt + 1);
		}

		// Reset every frame so that one selection triggers exactly one load; -1 means nothing is
		// chosen.
		selGridInt = -1;
	}
}
