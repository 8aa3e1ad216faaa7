using UnityEngine;

/// <summary>
/// HUD button that slides between four offsets from its start position and swaps text and animator
/// triggers for each state.
/// </summary>
public class OS1HudStateButton : MonoBehaviour {

	public GameObject buttonHolder;
	
	Vector3 _startPosition;
	Vector3 _disabledPosition;
	Vector3 _hiddenPosition;
	Vector3 _unreadPosition;

	public ButtonDeluxe _button;

	public SuperTextMesh textMesh;

	public string disabledText;
	public string unreadText;
	public string readText;
	public enum State {
		Hidden,
		Disabled,
		Unread,
		Read
	}

	public Animator anim;

	void Start() {
		_startPosition = buttonHolder.transform.localPosition;
		_disabledPosition = _startPosition;
		// Offsets from the start position: Disabled is 0.275 lower, Hidden 2 lower, Unread 0.2
		// higher.
		_disabledPosition.y -= 0.275f;
		_hiddenPosition = _startPosition;
		_hiddenPosition.y -= 2f;
		_unreadPosition = _startPosition;
		_unreadPosition.y += 0.2f;
		// Skips the hidden default if SetState already ran before Start.
		if ( !_setup )
			SetState( State.Hidden, true );
	}

	bool _setup;

	float _transitionTime = 0.2f;
	public void SetState( State newState, bool force = false ) {
		// Positions are filled in Start, so an earlier call uses zero vectors for its targets.
		_setup = true;
		_button.enabled = true;
		switch( newState ) {
			case State.Hidden:
				if ( force ) {
					buttonHolder.transform.localPosition = _hiddenPosition;
				} else {
					TorvaBexEasing.EaseLocalPositionTo( buttonHolder.transform, _hiddenPosition, _transitionTime, TorvaBexEasing.EaseType.EaseInBack, null, true );
				}
				_button.enabled = false;
			break;
			case State.Disabled:
				if ( textMesh != null ) {
					textMesh.text = disabledText;
					textMesh.Rebuild();
				}
				
				_button.enabled = false;

				if ( anim ) {
					// Clearing the opposite trigger first stops a stale one from firing after this
					// change.
					anim.ResetTrigger( "OnUnread" );
					anim.SetTrigger( "OnRead" );
				}

				if ( force ) {
					buttonHolder.transform.localPosition = _disabledPosition;
				} else {
					TorvaBexEasing.EaseLocalPositionTo( buttonHolder.transform, _disabledPosition, _transitionTime, TorvaBexEasing.EaseType.EaseOutExpo, null, true );
				}
			break;
			case State.Read:
				if ( textMesh != null ) {
					textMesh.text = readText;
					textMesh.Rebuild();
				}
				
				if ( anim ) {
					anim.ResetTrigger( "OnUnread" );
					anim.SetTrigger( "OnRead" );
				}

				_button.enabled = true;
				if ( force ) {
					buttonHolder.transform.localPosition = _startPosition;
				} else {
					TorvaBexEasing.EaseLocalPositionTo( buttonHolder.transform, _startPosition, _transitionTime, TorvaBexEasing.EaseType.EaseOutElastic, null, true );
				}
			break;
			case State.Unread:
				if ( textMesh != null ) {
					textMesh.text = unreadText;
					textMesh.Rebuild();
				}

				// Unread is the only state that checks for a controller and an active object
				// before setting triggers.
				if ( anim && anim.runtimeAnimatorController && anim.gameObject.activeInHierarchy ) {
					anim.ResetTrigger( "OnRead" );
					anim.SetTrigger( "OnUnread" );
				}

				_button.enabled = true;
				if ( force ) {
					buttonHolder.transform.localPosition = _unreadPosition;
				} else {
					TorvaBexEasing.EaseLocalPositionTo( buttonHolder.transform, _unreadPosition, _transitionTime, TorvaBexEasing.EaseType.EaseOutElastic, null, true );
				}
			break;
		}
	}

}
