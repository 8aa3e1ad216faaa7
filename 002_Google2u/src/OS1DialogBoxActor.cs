/*
 * Shows or hides one actor's portrait holder in the dialog box, depending on whether the given
 * actor matches its own. The state starts as Shown, so the first hide takes effect, and a request
 * for the current state does nothing.
 */
using UnityEngine;

public class OS1DialogBoxActor : MonoBehaviour {
    public Transform holder;
    public OS1DialogActor associatedActor;

    Coroutine _scaleRoutine;

    State _currentState = State.Shown;
    public enum State {Hidden, Shown}

	void Start () {
		
	}


    public void TryShowActor(OS1DialogActor actor)
    {
        Debug.Log("Try show actor " + this.name);
        if (actor == this.associatedActor)
        {
            this.SetState(State.Shown);
        }
        else
        {
            this.SetState(State.Hidden);
        }
    }


    public void SetState(State newState)
    {
        // Requests for the current state return early, so the holder is not toggled again and
        // nothing is logged.
        if (newState == this._currentState)
        {
            return;
        }
        switch(newState)
        {

            case State.Hidden:
                Debug.Log("OS1DialogBoxActor hiding: " + this.name);
                this.holder.gameObject.SetActive(false);
                break;

            case State.Shown:
                Debug.Log("OS1DialogBoxActor showing: " + this.name);
                this.holder.gameObject.SetActive(true);
                break;
        }

        this._currentState = newState;

    }


}
