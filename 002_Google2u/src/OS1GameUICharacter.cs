/*
 * Links a character value to its holder object, which SetVisible shows or hides, and to its
 * animator.
 */
using UnityEngine;

[System.Serializable]
public class OS1GameUICharacter {

	public OS1GameUI.Character _character;
	public GameObject _characterHolder;
	public Animator _characterAnimator;
	
	public void SetVisible( bool vis ) {
		_characterHolder.SetActive( vis );
	}

}
