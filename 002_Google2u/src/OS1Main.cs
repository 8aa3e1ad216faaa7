/*
 * Menu whose enter and exit hooks are empty, so only the container toggles.
 */
using UnityEngine;

public class OS1Main : OS1Menu {

	protected override void OnEnterMenu () {
		
	}

	protected override void OnExitMenu () {
		
	}
}
