/*
 * Shows a delivery marker on the map in one of two looks: a model while it is not done, and a hole
 * once it is completed. SetState switches between the two looks at once. PlayVictoryAnimation runs
 * a coroutine instead: for a Level marker it plays a victory clip on the model holder with scene
 * particle effects, and for a DonutShop marker it hides the holder. Both branches end by
 * activating the hole and easing its scale. GetMapCursorPosition gives the point a map cursor aims
 * at, and the editor gizmos draw that point.
 */
using UnityEngine;

public class OS1DeliveryAvatar : MonoBehaviour {

	public OS1Delivery delivery;
	public GameObject modelHolder;
	public GameObject model;
	public GameObject hole;

	public DeliveryType type;

	/// <summary>
	/// Added to the model's world position by GetMapCursorPosition, so the cursor sits 5 units
	/// along +x and 5 units along -z from the model.
	/// </summary>
	Vector3 cursorPosOffset = new Vector3(5f, 0f, -5f);

	State _currentState;

	/// <summary>
	/// Every marker starts in the Normal look. Before Start runs, GetCurrentState returns the
	/// enum's default, which is also Normal.
	/// </summary>
	void Start() {
		SetState( State.Normal );
	}

	void Update() {
		// When DebugControls.Key reports V, replays the victory sequence on this marker.
		if ( DebugControls.Key( KeyCode.V ) ) {
			PlayVictoryAnimation();
		}
	}

    /// <summary>
    /// Only swaps which object is active, with no animation.
    /// </summary>
    public void SetState(State newState)
    {
        _currentState = newState;
        if (_currentState == State.Normal)
        {
            model.SetActive(true);
            hole.SetActive(false);
        }
        else if (_currentState == State.Completed)
        {
            model.SetActive(false);
            hole.SetActive(true);
        }
    }

	public Vector3 GetMapCursorPosition() {
		Vector3 pos = model.transform.position + cursorPosOffset;
		return pos;
	}

	public State GetCurrentState() {
		return _currentState;
	}

	public void PlayVictoryAnimation() {
		StartCoroutine( VictoryAnimation() );
	}

	/// <summary>
	/// Coroutine behind PlayVictoryAnimation. The particle systems are looked up by scene object
	/// name on every run, so those objects must exist. If one is missing, GameObject.Find returns
	/// null and the GetComponent call throws.
	/// </summary>
	System.Collections.IEnumerator VictoryAnimation() {

		if ( type == DeliveryType.Level ) {

			ParticleSystem shakeParticles = GameObject.Find( "AvatarDirtParticles" ).GetComponent< ParticleSystem >();
			ParticleSystem stompParticles = GameObject.Find( "AvatarStompParticles" ).GetComponent< ParticleSystem >();
			ParticleSystem fireworksParticles = GameObject.Find( "AvatarFireworksLaunchParticles" ).GetComponent< ParticleSystem >();
			ParticleSystem fireworksLaunchParticles = GameObject.Find( "AvatarFireworksParticles" ).GetComponent< ParticleSystem >();
			ParticleSystem fireworksExplosionParticles = GameObject.Find( "AvatarFireworksExplosionParticles" ).GetComponent< ParticleSystem >();
			ParticleSystem fireworksLaunchBaseParticles = GameObject.Find( "AvatarFireworksLaunchBaseParticles" ).GetComponent< ParticleSystem >();

			// Waits one frame after the lookups before starting the animation.
			yield return 0;

			// Reuses an Animation component already on the holder or adds one. The clip loaded
			// from Resources is registered under "victory" on every run.
			Animation anim;
			if ( modelHolder.GetComponent< Animation >() == null ) {
				anim = modelHolder.AddComponent< Animation >();
			} else {
				anim = modelHolder.GetComponent< Animation >();
			}
			AnimationClip victoryAnim = ( AnimationClip )Resources.Load( "AvatarVictory", typeof( AnimationClip ) );
			anim.AddClip( victoryAnim, "victory" );
			anim.Play( "victory" );

			// Places each effect relative to the holder. The stomp effect goes 2 units up and the
			// dirt effect 0.5 up, and the launch base sits at the dirt point. The object held in
			// fireworksLaunchParticles is raised 15 units, and the explosion effect is put at that
			// same point.
			stompParticles.transform.position = modelHolder.transform.position;
			stompParticles.transform.SetPositionY( modelHolder.transform.position.y + 2f );
			shakeParticles.transform.position = modelHolder.transform.position;
			shakeParticles.transform.SetPositionY( modelHolder.transform.position.y + 0.5f );
			fireworksLaunchBaseParticles.transform.position = shakeParticles.transform.position;
			fireworksParticles.transform.position = modelHolder.transform.position;
			fireworksLaunchParticles.transform.position = modelHolder.transform.position;
			fireworksLaunchParticles.transform.SetPositionY( modelHolder.transform.position.y + 15f );
			fireworksExplosionParticles.transform.position = fireworksLaunchParticles.transform.position;

			stompParticles.Play();
			shakeParticles.Play();
			fireworksParticles.Play();
			fireworksLaunchParticles.Play();
			fireworksExplosionParticles.Play();
			fireworksLaunchBaseParticles.Play();

			// Holds for 2.65 seconds so the clip and the effects play before the hole appears.
			yield return new WaitForSeconds( 2.65f );
		} else if ( type == DeliveryType.DonutShop ) {
			// A DonutShop marker skips the effects, hides the holder and waits one frame.
			modelHolder.gameObject.SetActive( false );
			yield return 0;
		}

		hole.SetActive( true );

		// Passes the hole's current local scale, with x and z set to 0, as the start value to
		// EaseLocalScaleFrom. The ease runs for 0.6 seconds with an elastic ease, and the y scale
		// is left as it is.
		Vector3 holeStartScale = hole.transform.localScale;
		holeStartScale.x = 0f;
		holeStartScale.z = 0f;
		TorvaBexEasing.EaseLocalScaleFrom( hole.transform, holeStartScale, 0.6f, TorvaBexEasing.EaseType.EaseOutElastic );
	}

	/// <summary>
	/// In the editor, draws a line to the model when one is assigned, plus a small sphere and an
	/// upward ray at the cursor point.
	/// </summary>
	void OnDrawGizmos() {
		if ( model != null ) {
			Gizmos.DrawLine( transform.position, model.transform.position );
		}
		Gizmos.DrawWireSphere( GetMapCursorPosition(), 0.25f );
		Gizmos.DrawRay( GetMapCursorPosition(), Vector3.up );
	}

	public enum DeliveryType {
		Level,
		DonutShop
	}

	public enum State {
		Normal,
		Completed
	}

}
