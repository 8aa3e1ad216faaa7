/*
 * Runs the in-game HUD. It has a character portrait panel, a hole panel that shows a chosen world
 * object through a second camera, and it hides the whole HUD during letterboxed cutscenes. Start
 * registers the component as RM.gameUI, records the starting positions, scales and sizes that
 * later code scales against, and hides both panels; each scene load hides them again and unlocks
 * the HUD. Update sets HUD visibility, steps the springs that drive the ring and the render
 * camera, and keeps the current hole object parked far away, spinning, on Globals.holeUILayer.
 * SetNewHoleObject swaps that object and fits the camera size to it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class OS1GameUI : MonoBehaviour {

	public GameObject uiHolder;

	Vector3 upHolderStartPos;

	bool raccoonUIVisible;
	Vector3 raccoonUIStartScale;
	public GameObject raccoonUIHolder;
	const float RACCOON_UI_ANIM_IN_TIME = 0.8f;
	const float RACCOON_UI_ANIM_OUT_TIME = 0.25f;

	public OS1GameUICharacter[] characters;
	int _currentCharacterIndex;

	bool _lockUI;

	public enum Character {
		None,
		Raccoon,
		Mira
	}

	public void SetLockUI( bool lockUI ) {
		_lockUI = lockUI;
	}

	void ClearCharacters() {
		for ( int i = 0; i < characters.Length; i ++ ) {
			characters[ i ].SetVisible( false );
		}
	}

	/// <summary>
	/// Shows only the characters whose _character equals newChar and records the last match as
	/// current. If none match, all characters are hidden and the previous index stays, so
	/// GetCharacterAnimator still returns the old animator.
	/// </summary>
	public void SetCharacter( Character newChar ) {
		for ( int i = 0; i < characters.Length; i ++ ) {
			characters[ i ].SetVisible( characters[ i ]._character == newChar );
			if ( characters[ i ]._character == newChar )
				_currentCharacterIndex = i;
		}
	}

	/// <summary>
	/// Before the first SetCharacter call, the index is 0.
	/// </summary>
	Animator GetCharacterAnimator() {
		return characters[ _currentCharacterIndex ]._characterAnimator;
	}

	/// <summary>
	/// The values read here are the baselines that UpdateRenderCam and SetNewHoleObject multiply
	/// against: the ring scale, the camera's orthographic size and the background scale. The render
	/// camera's first child is taken as the background.
	/// </summary>
	void Start() {
		SceneManager.sceneLoaded += OnSceneLoaded;
		RM.gameUI = this;
		upHolderStartPos = uiHolder.transform.localPosition;
		raccoonUIStartScale = raccoonUIHolder.transform.localScale;
		SetRaccoonUI( false, false );
		SetHoleUI( false, false );

		holeUIRotationSpring.CurrentValue = 0;
		holeUIRotationSpring.TargetValue = 0;

		holeUIRingStartScale = holeUIRingHolder.localScale.x;
		holeUIScaleSpring.CurrentValue = holeUIRingStartScale;
		holeUIScaleSpring.TargetValue = holeUIRingStartScale;

		renderCamBG = renderCam.transform.GetChild( 0 );
		renderCamBGMat = renderCamBG.GetComponent< Renderer >().material;
		renderCamStartOrtho = renderCam.orthographicSize;
		renderCamBGStartScale = renderCamBG.localScale.x;

		SetCharacter( Character.Raccoon );
	}

	void OnSceneLoaded( Scene scn, LoadSceneMode mode ) {
		SetLockUI( false );
		SetRaccoonUI( false, false );
		SetHoleUI( false, false );
	}

	/// <summary>
	/// While recording with game UI disabled, a request to show becomes an immediate hide. An
	/// animated call keeps the holder active for the animation and stops any earlier routine before
	/// starting a new one.
	/// </summary>
	public void SetRaccoonUI( bool vis, bool animate = true ) {

		if ( vis && Globals.recordMode && Globals.disableGameUI ) {
			SetRaccoonUI( false, false );
			return;
		}

		raccoonUIVisible = vis;
		if ( animate ) {
			raccoonUIHolder.SetActive( true );
			if ( _raccoonUIRoutine != null )
				StopCoroutine( _raccoonUIRoutine );
			_raccoonUIRoutine = StartCoroutine( RaccoonUIRoutine( vis ) );
		} else {
			raccoonUIHolder.SetActive( vis );
		}
	}

	Coroutine _raccoonUIRoutine;

	/// <summary>
	/// Showing starts from the flat scale (0, 3, 0) and eases elastically out to the start scale
	/// over 0.8 seconds. Hiding goes back to that flat shape in 0.25 seconds. The flag is cleared
	/// in the easing's completion callback, and only after that does a hide deactivate the holder.
	/// </summary>
	System.Collections.IEnumerator RaccoonUIRoutine( bool vis ) {

		bool animating = true;

		if ( vis ) {
			raccoonUIHolder.transform.localScale = Vector3.up * 3f;
			TorvaBexEasing.EaseLocalScaleTo( raccoonUIHolder.transform, raccoonUIStartScale, RACCOON_UI_ANIM_IN_TIME, TorvaBexEasing.EaseType.EaseOutElastic, delegate {
				animating = false;
			});
		} else {
			raccoonUIHolder.transform.localScale = raccoonUIStartScale;
			TorvaBexEasing.EaseLocalScaleTo( raccoonUIHolder.transform, Vector3.up * 3f, RACCOON_UI_ANIM_OUT_TIME, TorvaBexEasing.EaseType.EaseOutExpo, delegate {
				animating = false;
			});
		}

		while ( animating ) {
			yield return 0;
		}

		if ( !vis ) raccoonUIHolder.SetActive( false );
	}

	public enum Emote {
		Idle,
		Amused,
		Scared,
		Confused,
		Bored,
		MoveCamera,
		Victory
	}

	/// <summary>
	/// Plays the Animator state named exactly like the enum value; for example, Emote.Scared plays
	/// "Scared". Does nothing while the panel is hidden or the animator has no controller.
	/// </summary>
	public void SetRaccoonEmotion( Emote newEmote ) {
		if ( raccoonUIVisible && GetCharacterAnimator() != null && GetCharacterAnimator().runtimeAnimatorController != null )
			GetCharacterAnimator().Play( newEmote.ToString() );
	}

	[Header( "Hole UI" )]
	public GameObject holeUIHolder;
	public Camera renderCam;
	Transform renderCamBG;
	Material renderCamBGMat;
	float renderCamStartOrtho;
	float renderCamBGStartScale;

	public GameObject holeObj;
	public GameObject debugHoleObject;

	public Transform holeUIRingHolder;
	public SpringFloat holeUIRotationSpring;
	public SpringFloat holeUIScaleSpring;
	float holeUIRingStartScale;

	public float holeUIRingScaleDownAmount = 0.5f;
	bool holeUIVisible;

	Coroutine _holeUIRoutine;

	float _objRenderSize;

	/// <summary>
	/// An animated call returns early when the panel already has the requested visibility. An
	/// immediate call always applies and also turns the render camera off, even when showing. The
	/// camera is turned back on only by the animated show path.
	/// </summary>
	public void SetHoleUI( bool vis, bool animate ) {
		if ( animate ) {
			if ( vis == holeUIVisible ) return;
			holeUIVisible = vis;
			holeUIHolder.SetActive( true );

			if ( _holeUIRoutine != null )
				StopCoroutine( _holeUIRoutine );
			_holeUIRoutine = StartCoroutine( HoleUIRoutine( vis ) );
		} else {
			renderCam.enabled = false;
			holeUIHolder.SetActive( vis );
		}
		holeUIVisible = vis;
	}

	/// <summary>
	/// Uses the same flat pop-in and pop-out as the portrait panel, with raccoonUIStartScale and
	/// the same timings. The render camera is switched on at the start of a show and off at the end
	/// of a hide.
	/// </summary>
	System.Collections.IEnumerator HoleUIRoutine( bool vis ) {

		bool animating = true;

		if ( vis ) {
			renderCam.enabled = true;

			holeUIHolder.transform.localScale = Vector3.up * 3f;
			TorvaBexEasing.EaseLocalScaleTo( holeUIHolder.transform, raccoonUIStartScale, RACCOON_UI_ANIM_IN_TIME, TorvaBexEasing.EaseType.EaseOutElastic, delegate {
				animating = false;
			});
		} else {
			holeUIHolder.transform.localScale = raccoonUIStartScale;
			TorvaBexEasing.EaseLocalScaleTo( holeUIHolder.transform, Vector3.up * 3f, RACCOON_UI_ANIM_OUT_TIME, TorvaBexEasing.EaseType.EaseOutExpo, delegate {
				animating = false;
			});
		}

		while ( animating ) {
			yield return 0;
		}

		if ( !vis ) {
			holeUIHolder.SetActive( false );
			renderCam.enabled = false;
		}
	}

	/// <summary>
	/// Hides the HUD by moving its holder to 999 on each axis rather than deactivating it.
	/// </summary>
	public void SetUIVisible( bool vis ) {
		if ( vis ) {
			uiHolder.transform.localPosition = upHolderStartPos;
		} else {
			uiHolder.transform.localPosition = Vector3.one * 999f;
		}
	}

	void Update() {

		// While unlocked, the HUD hides only when the current dialog box shows its letterbox and
		// the cutscene asks to hide game UI. While locked, the HUD keeps whatever visibility was
		// set last.
		if ( !_lockUI ) {
			if ( RM.os1DialogSystem.GetCurrentDialogBox().GetLetterboxShowing() && GameCutscene.GetHideGameUI() ) {
				SetUIVisible( false );
			} else {
				SetUIVisible( true );
			}
		}

		UpdateRenderCam();
		UpdateHoleUISpring();

		// Reapplied every frame: the object is made kinematic, its freezeUntilCamera is set to
		// 999, it is parked at (999, 999, -999), spun at 100 degrees per second about Y, and
		// layered together with all its children.
		if ( holeObj ) {
			holeObj.GetComponent< Rigidbody >().isKinematic = true;
			holeObj.GetComponent< FallState >().freezeUntilCamera = 999;
			holeObj.transform.position = new Vector3( 999f, 999f, -999f );
			holeObj.transform.Rotate( Vector3.up * 100f * Time.deltaTime );
			SetObjectLayer( Globals.holeUILayer );
		}
	}

	/// <summary>
	/// GetComponentsInChildren includes the root's own Transform, so the root is set twice, which
	/// is harmless.
	/// </summary>
	void SetObjectLayer( int layer ) {
		holeObj.layer = layer;
		Transform[] children = holeObj.GetComponentsInChildren< Transform >();
		for ( int i = 0; i < children.Length; i ++ ) {
			children[i].gameObject.layer = layer;
		}
	}

	/// <summary>
	/// Gives the ring's rotation spring a velocity of 300 without changing its target, so the ring
	/// spins and then settles back.
	/// </summary>
	public void OnHoleObjectLaunch() {
		holeUIRotationSpring.CurrentVelocity = 300f;
	}

	/// <summary>
	/// Passing null clears the slot: the old object returns to layer 0 and its freeze value goes
	/// back to 0, the ring turns toward -180 and shrinks to holeUIRingScaleDownAmount of its scale
	/// (0.5 by default), and the background's _Amount is set to 0. A new object reverses these. It
	/// also starts the camera offset spring at +1 when going in or -1 when going out, so the view
	/// slides back to 0.
	/// </summary>
	public void SetNewHoleObject( GameObject newHoleObj, bool goingIn ) {
		if ( newHoleObj == null ) {
			if ( holeObj != null ) {
				SetObjectLayer( 0 );
				holeObj.GetComponent< FallState >().freezeUntilCamera = 0;
			}
			
			holeObj = null;
			holeUIRotationSpring.TargetValue = -180f;
			holeUIScaleSpring.TargetValue = holeUIRingStartScale * holeUIRingScaleDownAmount;
			renderCamBGMat.SetFloat( "_Amount", 0f );
		} else {
			holeUIRotationSpring.TargetValue = 0f;
			holeUIScaleSpring.TargetValue = holeUIRingStartScale;
			renderCamBGMat.SetFloat( "_Amount", 1f );

			if ( holeObj != null ) {
				SetObjectLayer( 0 );
				holeObj.GetComponent< FallState >().freezeUntilCamera = 0;
			}

			if ( goingIn ) {
				renderCamPositionSpring.CurrentValue = 1f;
				renderCamPositionSpring.TargetValue = 0f;
			} else {
				renderCamPositionSpring.CurrentValue = -1f;
				renderCamPositionSpring.TargetValue = 0f;
			}
			
			holeObj = newHoleObj;
			SetObjectLayer( Globals.holeUILayer );
			
			FallState holeOBJ_FS = holeObj.GetComponent< FallState >();

			Renderer holeOBJ_Renderer = holeObj.GetComponent< Renderer >();
			// Camera size rule: a positive overrideHoleUISize on FallState wins. Otherwise the
			// size is the bounds diagonal of the object's own renderer, or of the largest child
			// renderer when the object has none, divided by 2.5; a diagonal of 5 gives a size of
			// 2. The object must carry a FallState.
			if ( holeOBJ_FS.overrideHoleUISize > 0f ) {
				renderCam.orthographicSize = holeOBJ_FS.overrideHoleUISize;
			} else if ( holeOBJ_Renderer == null ) {
				Renderer[] renderers = holeObj.GetComponentsInChildren< Renderer >();
				float size = 0f;
				for ( int i = 0; i < renderers.Length; i ++ ) {
					float rendSize = renderers[ i ].bounds.size.magnitude;
					if ( rendSize > size ) {
						size = rendSize;
					}
				}
				_objRenderSize = size;
				renderCam.orthographicSize = _objRenderSize / 2.5f;
			} else {
				_objRenderSize = holeOBJ_Renderer.bounds.size.magnitude;
				renderCam.orthographicSize = _objRenderSize / 2.5f;
			}
		}
	}

	public SpringFloat renderCamPositionSpring;
	const float RENDER_CAM_OFFSET_EXTENTS = 1f;

	public float holeRenderCamSize = 0.075f;
	float _camZoffset = 10f;

	/// <summary>
	/// Sets the render camera's viewport to a square holeRenderCamSize on each side, centred on the
	/// hole panel's HUD-camera viewport point lifted by the spring value in world units. With the
	/// default 0.075 and the panel at viewport (0.5, 0.5), the rect is (0.4625, 0.4625, 0.075,
	/// 0.075). The camera sits 10 units behind the object along -Z, and the background scales with
	/// the zoom ratio and the ring scale spring.
	/// </summary>
	void UpdateRenderCam() {

		renderCamPositionSpring.Update();
		Vector3 uiPos = RM.hudCamera.WorldToViewportPoint( holeUIHolder.transform.position + Vector3.up * renderCamPositionSpring.CurrentValue );
		float h = holeRenderCamSize;
		float w = holeRenderCamSize;
		Rect camRect = new Rect( uiPos.x - w * 0.5f, uiPos.y - h * 0.5f, w, h );
		
		renderCam.rect = camRect;
		
		if ( holeObj != null ) {
			renderCam.transform.position = holeObj.transform.position + Vector3.back * _camZoffset;
		}
		
		renderCamBG.localScale = Vector3.one * renderCamBGStartScale * ( renderCam.orthographicSize / renderCamStartOrtho ) * holeUIScaleSpring.CurrentValue;
	}

	/// <summary>
	/// The springs advance only while the panel is visible, so their values stay frozen while it is
	/// hidden.
	/// </summary>
	void UpdateHoleUISpring() {
		if ( holeUIVisible ) {
			holeUIRotationSpring.Update();
			holeUIRingHolder.localRotation = Quaternion.Euler( new Vector3( 0f, 0f, holeUIRotationSpring.CurrentValue ) );
			
			holeUIScaleSpring.Update();
			holeUIRingHolder.localScale = Vector3.one * holeUIScaleSpring.CurrentValue;
		}
	}

	public bool debugMode = true;
	Rect debugWindowRect = new Rect( 20f, 20f, 120f, 600f );

	/// <summary>
	/// In the editor only, draws a draggable window with buttons to toggle the panels, send the
	/// debug object in or out, and trigger each emote.
	/// </summary>
	void OnGUI() {
		if ( debugMode && Application.isEditor ) {
			debugWindowRect = GUI.Window( 0, debugWindowRect, DebugWindow, "My Window" );
		}
	}
	
	void DebugWindow( int windowID ) {
		if ( GUILayout.Button( "Toggle Raccoon" ) ) {
			SetRaccoonUI( !raccoonUIVisible, true );
		}
		
		if ( GUILayout.Button( "Toggle Hole" ) ) {
			SetHoleUI( !holeUIVisible, true );
		}

		if ( GUILayout.Button( "DBG HoleOBJ In" ) ) {
			SetNewHoleObject( debugHoleObject, true );
		}

		if ( GUILayout.Button( "DBG HoleOBJ OUT" ) ) {
			SetNewHoleObject( debugHoleObject, false );
		}
		
		// Casts the loop index to Emote, which relies on the members being numbered from 0 upward.
		for ( int i = 0; i < System.Enum.GetNames( typeof( Emote ) ).Length; i ++ ) {
			if ( GUILayout.Button( ( ( Emote )i ).ToString() ) ) {
				SetRaccoonEmotion( ( Emote )i );
			}
		}
		
		GUI.DragWindow();
	}

}
