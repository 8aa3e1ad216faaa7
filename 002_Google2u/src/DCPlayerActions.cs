/*
 * Defines the game's named input actions as an InControl PlayerActionSet, plus a factory that
 * gives them default keyboard, mouse and gamepad bindings and the rules for rebinding by
 * listening. The constructor only creates and names the actions. CreateWithDefaultBindings builds
 * one and then attaches bindings and listen options, so callers wanting working controls must use
 * the factory rather than the constructor. Four single-direction actions are combined into each of
 * the two two-axis actions, Move and AltMove, which read as a stick-like vector.
 */
using UnityEngine;
using InControl;

public class DCPlayerActions : PlayerActionSet {
	
	public PlayerAction Interact;
	public PlayerAction Back;
	public PlayerAction Cancel;
	
	public PlayerAction Pause;
	public PlayerAction Left, Right, Up, Down;
	public PlayerTwoAxisAction Move;
	public PlayerTwoAxisAction AltMove;
	/// <summary>
	/// These are separate from Move: by default they take the D-pad and arrow keys, while Move's
	/// directions only take the left stick.
	/// </summary>
	public PlayerAction ArrowLeft, ArrowRight, ArrowUp, ArrowDown;
	public PlayerAction AltLeft, AltRight, AltUp, AltDown;

	public PlayerAction TriggerLeft, TriggerRight;
	
	public DCPlayerActions()
	{
		Interact = CreatePlayerAction( "Interact" );
		Back = CreatePlayerAction( "Back" );

		Pause = CreatePlayerAction( "Pause" );
		Left = CreatePlayerAction( "Move Left" );
		Right = CreatePlayerAction( "Move Right" );
		Up = CreatePlayerAction( "Move Up" );
		Down = CreatePlayerAction( "Move Down" );	
		// The argument order is negative X, positive X, negative Y, positive Y, so Down must come
		// before Up; swapping them would invert the vertical axis.
		Move = CreateTwoAxisPlayerAction( Left, Right, Down, Up );

		Cancel = CreatePlayerAction( "Cancel" );

		ArrowLeft = CreatePlayerAction( "Arrow Left" );
		ArrowRight = CreatePlayerAction( "Arrow Right" );
		ArrowDown = CreatePlayerAction( "Arrow Down" );
		ArrowUp = CreatePlayerAction( "Arrow Up" );
		AltLeft = CreatePlayerAction( "Alt Left" );
		AltRight = CreatePlayerAction( "Alt Right" );
		AltDown = CreatePlayerAction( "Alt Down" );
		AltUp = CreatePlayerAction( "Alt Up" );
		// Uses the same axis order as Move; its directions default to WASD and the right stick.
		AltMove = CreateTwoAxisPlayerAction( AltLeft, AltRight, AltDown, AltUp );

		TriggerLeft = CreatePlayerAction( "Trigger Left" );
		TriggerRight = CreatePlayerAction( "Trigger Right" );
	}

	public static DCPlayerActions CreateWithDefaultBindings(){
		DCPlayerActions ret = new DCPlayerActions();

		ret.Interact.AddDefaultBinding( Key.X );
		ret.Interact.AddDefaultBinding( Key.Space );
		ret.Interact.AddDefaultBinding( InputControlType.Action1 );
		ret.Interact.AddDefaultBinding( Mouse.LeftButton );

		ret.Back.AddDefaultBinding( Key.C );
		ret.Back.AddDefaultBinding( Key.LeftControl );
		ret.Back.AddDefaultBinding( Key.LeftCommand );
		ret.Back.AddDefaultBinding( Mouse.RightButton );
		ret.Back.AddDefaultBinding( InputControlType.Action3 );
		
		// Back answers to both the gamepad's Action3 face button and its Back button.
		ret.Back.AddDefaultBinding( InputControlType.Back );

		// Cancel gets only this gamepad button and has no keyboard or mouse default.
		ret.Cancel.AddDefaultBinding( InputControlType.Action2);

		ret.Pause.AddDefaultBinding( Key.Escape );
		ret.Pause.AddDefaultBinding( InputControlType.Command );

		ret.Left.AddDefaultBinding( InputControlType.LeftStickLeft );
		ret.Right.AddDefaultBinding( InputControlType.LeftStickRight );
		ret.Up.AddDefaultBinding( InputControlType.LeftStickUp );
		ret.Down.AddDefaultBinding( InputControlType.LeftStickDown );

		ret.ArrowLeft.AddDefaultBinding( InputControlType.DPadLeft );
		ret.ArrowRight.AddDefaultBinding( InputControlType.DPadRight );
		ret.ArrowUp.AddDefaultBinding( InputControlType.DPadUp );
		ret.ArrowDown.AddDefaultBinding( InputControlType.DPadDown );

		ret.ArrowUp.AddDefaultBinding( Key.UpArrow );
		ret.ArrowDown.AddDefaultBinding( Key.DownArrow );
		ret.ArrowLeft.AddDefaultBinding( Key.LeftArrow );
		ret.ArrowRight.AddDefaultBinding( Key.RightArrow );

		ret.AltUp.AddDefaultBinding( Key.W );
		ret.AltDown.AddDefaultBinding( Key.S );
		ret.AltLeft.AddDefaultBinding( Key.A );
		ret.AltRight.AddDefaultBinding( Key.D );

		ret.AltUp.AddDefaultBinding( InputControlType.RightStickUp );
		ret.AltDown.AddDefaultBinding( InputControlType.RightStickDown );
		ret.AltLeft.AddDefaultBinding( InputControlType.RightStickLeft );
		ret.AltRight.AddDefaultBinding( InputControlType.RightStickRight );

		ret.TriggerLeft.AddDefaultBinding( InputControlType.LeftTrigger );
		ret.TriggerRight.AddDefaultBinding( InputControlType.RightTrigger );


		ret.ListenOptions.IncludeUnknownControllers = true;
		// While listening for a new binding, an action may hold at most six bindings in total.
		ret.ListenOptions.MaxAllowedBindings = 6;
		ret.ListenOptions.IncludeMouseButtons = true;
		ret.ListenOptions.OnBindingFound = ( action, binding ) => {
			// Pressing Escape during rebinding ends listening and returns false, so Escape is
			// never added; any other input found is accepted.
			if (binding == new KeyBindingSource( Key.Escape ) ) {
				action.StopListeningForBinding();
				return false;
			}
			return true;
		};
		
		//debug
		ret.ListenOptions.OnBindingAdded += (action, binding) => { Debug.Log("Binding added... " + binding.DeviceName + ": " + binding.Name); };
		// Both listen handlers only log and do not change the set.
		ret.ListenOptions.OnBindingRejected += (action, binding, reason) => { Debug.Log("Binding rejected... " + reason);};
		return ret;
	}
}
