/*
 * Plays a timed hacking overlay. StartHack shows the window, then runs an intro, a progress-bar
 * fill and an outro, all driven by material cutoff values and the content's scale. It then calls
 * the completion callback and hides the window. Start registers the component as
 * RM.os1HackingWindow, keeps each renderer's material instance and hides the window. A scene load
 * stops a running hack and hides the window, and in that case the callback is never called.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using UnityEngine.SceneManagement;

public class OS1HackingWindow : MonoBehaviour {

	public GameObject hackingWindow;

	[Header( "Content" )]
	public Transform contentHolder;
	public Renderer progressBarRenderer;
	Material progressBarMat;
	public Renderer windowRenderer;
	Material windowMat;
	public Renderer windowBackRenderer;
	Material windowBackMat;
	public Renderer bgRenderer;
	Material bgMat;

	void Start() {
		RM.os1HackingWindow = this;
		progressBarMat = progressBarRenderer.material;
		windowMat = windowRenderer.material;
		windowBackMat = windowBackRenderer.material;
		bgMat = bgRenderer.material;

		SceneManager.sceneLoaded += OnSceneLoaded;

		SetHackingWindow( false );
	}

	[Button( ButtonSizes.Small )]
	[HideInEditorMode]
	void DebugTryHack() {
		StartHack( null );
	}

	void OnSceneLoaded( Scene scn, LoadSceneMode mode ) {
		StopHacks();
		SetHackingWindow( false );
	}

	public void SetHackingWindow( bool visible ) {
		hackingWindow.SetActive( visible );
	}

	void StopHacks() {
		if ( _hackRoutine != null )
			StopCoroutine( _hackRoutine );
	}

	const float HACK_STARTUP_DELAY = 0.5f;
	const float HACK_BAR_FILL_TIME = 3.5f;
	const float HACK_AFTER_DELAY = 0.5f;

	Coroutine _hackRoutine;

	/// <summary>
	/// Each call starts a new routine and keeps only the latest handle, so StopHacks can stop only
	/// that one.
	/// </summary>
	public void StartHack( System.Action onHackComplete ) {
		_hackRoutine = StartCoroutine( HackRoutine( onHackComplete ) );
	}

	System.Collections.IEnumerator HackRoutine( System.Action onHackComplete ) {
		SetHackingWindow( true );

		UpdateBGMat( 0f );
		UpdateWindowMats( 0f );
		UpdateProgressBar( 0f );
		UpdateContent( 0f );

		// Any "Boss Attack" cue that is playing is stopped before the hack sounds start.
		if ( AudioController.IsPlaying( "Boss Attack" ) ) {
			AudioController.Stop( "Boss Attack" );
		}
		
		AudioController.Play( "Start Hack" );
		AudioController.Play( "Hacking Music" );

		// Three phases are timed with Time.deltaTime. For 0.5 seconds t rises from 0 to 1 for the
		// background, window and content. For 3.5 seconds the bar fills. For the last 0.5 seconds
		// t runs back from 1 to 0. The whole hack takes about 4.5 seconds.
		float timer = 0f;
		float t = 0f;
		while ( timer <= HACK_STARTUP_DELAY ) {
			t = timer / HACK_STARTUP_DELAY;
			UpdateBGMat( t );
			UpdateWindowMats( t );
			UpdateContent( t );
			timer += 1f * Time.deltaTime;
			yield return 0;
		}
		timer = 0f;
		t = 0f;
		AudioController.Play( "Hack Loop" );
		while ( timer <= HACK_BAR_FILL_TIME ) {
			// Restarts the loop sound whenever it stops, so it keeps playing through the whole
			// fill.
			if ( !AudioController.IsPlaying( "Hack Loop" ) ) {
				AudioController.Play( "Hack Loop" );
			}
			t = timer / HACK_BAR_FILL_TIME;
			UpdateProgressBar( t );
			timer += 1f * Time.deltaTime;
			yield return 0;
		}

		AudioController.Stop( "Hacking Music" );
		AudioController.Play( "Complete Hack" );
		AudioController.Stop( "Hack Loop" );

		timer = 0f;
		t = 0f;
		while ( timer <= HACK_AFTER_DELAY ) {
			t = 1f - ( timer / HACK_AFTER_DELAY );
			UpdateBGMat( t );
			UpdateWindowMats( t );
			UpdateContent( t );
			timer += 1f * Time.deltaTime;
			yield return 0;
		}

		// The callback runs before the window hides, and a null callback is allowed, as
		// DebugTryHack passes one.
		if ( onHackComplete != null ) onHackComplete();
		_hackRoutine = null;

		SetHackingWindow( false );
	}

	void UpdateProgressBar( float t ) {
		progressBarMat.SetFloat( "_Cutoff", TorvaBexEasing.EaseOutQuad( 0f, 1f, t ) );
	}

	void UpdateWindowMats( float t ) {
		windowMat.SetFloat( "_Cutoff", TorvaBexEasing.EaseOutQuad( 0f, 1f, t ) );
		windowBackMat.SetFloat( "_Cutoff", TorvaBexEasing.EaseOutExpo( 0f, 1f, t ) );
	}

	void UpdateBGMat( float t ) {
		// The background eases only a quarter of the way; at t = 1, EaseOutExpo is given 0.25.
		bgMat.SetFloat( "_Cutoff", TorvaBexEasing.EaseOutExpo( 0f, 1f, t * 0.25f ) );
	}

	void UpdateContent( float t ) {
		// The content shrinks from four times its size to normal as t goes from 0 to 1, and grows
		// back during the outro.
		contentHolder.localScale = Vector3.Lerp( Vector3.one * 4f, Vector3.one, TorvaBexEasing.EaseInOutExpo( 0f, 1f, t ) );
	}

}
