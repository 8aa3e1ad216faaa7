/*
 * Forwards a call to a UnityEvent, after a delay when one is set. While locked, calls are ignored.
 * With invokeOnce set, only the first accepted call fires and later ones are dropped.
 */
using UnityEngine;
using UnityEngine.Events;

public class OS1EventRelay : MonoBehaviour {

	public float delay = 0f;
	public bool invokeOnce = true;
	private bool _invoked;
	public UnityEvent onInvoke = new UnityEvent();
	bool _lock;

	public void SetLock( bool newLockState ) {
		_lock = newLockState;
	}

	public void Invoke() {

		if ( _lock ) return;

		if ( !invokeOnce || !_invoked ) {
			StartCoroutine( DelayEventRoutine( onInvoke, delay ) );
			_invoked = true;
		}
	}

	System.Collections.IEnumerator DelayEventRoutine( UnityEvent e, float d ) {
		if ( d > 0f ) {
			yield return new WaitForSeconds( d );
			e.Invoke();
		} else {
			e.Invoke();
			yield return 0;
		}
	}

}
