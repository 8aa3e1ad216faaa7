/*
 * Base menu whose EnterMenu and ExitMenu run the subclass hook first and then show or hide the
 * container object.
 */
using UnityEngine;
using UnityEngine.UI;

public class OS1Menu : MonoBehaviour {

	public GameObject container;
	public CanvasGroup canvasGroup;

	public void EnterMenu(){
		OnEnterMenu();
		container.SetActive(true);
	}

	protected virtual void OnEnterMenu(){}

	public void ExitMenu(){
		OnExitMenu();
		container.SetActive(false);
	}

	protected virtual void OnExitMenu(){}
}
