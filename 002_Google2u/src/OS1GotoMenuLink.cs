/*
 * When Do is called, switches the first OS1MenuContext found in the scene to the configured menu
 * type.
 */
using UnityEngine;

public class OS1GotoMenuLink : MonoBehaviour {

	public OS1MenuContext.MenuType type;

	public void Do() {
		FindObjectOfType< OS1MenuContext >().GoToMenu( type );
	}

}
