/*
 * Plays a leafblower gag while a hole sits over it. OnHoleEnter and OnHoleExit flip `_isBlowing`,
 * move the sandbag target and start or stop particles and a looping sound. Each frame, springs
 * carry the sandbag position and the handle's X rotation toward their targets. The tube's spline
 * nodes wobble around their start positions with an amplitude that grows as the handle moves from
 * handleRange.x toward handleRange.y.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class HQLeafblower : MonoBehaviour
{
	public Transform leafblowerHandle;
	public Vector2 handleRange;
	public ParticleSystem sparkParticles;
	public ParticleSystem fireParticles;
	public GameObject flameTrigger;

	private bool _isBlowing;
	/// <summary>
	/// Spring toward handleRange.y while blowing and handleRange.x otherwise; its value is the
	/// handle's X rotation.
	/// </summary>
	private SpringFloat _handleSpring = new SpringFloat(18f, 0.5f);
	private AudioObject _blowLoop;

	public SplineNode[] tubeNodes;
	/// <summary>
	/// Captured in Start so the sine offset is applied to a fixed base each frame instead of
	/// accumulating.
	/// </summary>
	private Vector3[] tubeNodeOriginalPositions;
	public float tubeNodeDist = 0.25f;
	public float tubeNodeOmega = 1;

	public Transform sandbag;

	private Vector3 _sandbagStartPos;
	private SpringVector3 _sandbagSpring = new SpringVector3(20f, 0.5f);

	/// <summary>
	/// How far, in local units, the sandbag sinks while blowing.
	/// </summary>
	private const float SANDBAG_MOVE_DIST = 0.5f;

	private void Start()
	{
		_sandbagStartPos = sandbag.localPosition;
		_sandbagSpring.TargetValue = _sandbagStartPos;
		// The spring starts at rest on the start position so the sandbag does not jump on the
		// first frame.
		_sandbagSpring.CurrentPos = _sandbagSpring.TargetValue;

		tubeNodeOriginalPositions = new Vector3[tubeNodes.Length];

		for( int i = 0; i < tubeNodes.Length; i++ )
			tubeNodeOriginalPositions[i] = tubeNodes[i].transform.localPosition;
	}

	private void Update()
	{
		_sandbagSpring.Update();
		sandbag.localPosition = _sandbagSpring.CurrentPos;

		// The flame trigger exists only while blowing.
		flameTrigger.SetActive( _isBlowing );

		_handleSpring.TargetValue = _isBlowing ? handleRange.y : handleRange.x;
		_handleSpring.Update();
		leafblowerHandle.SetRotationX( _handleSpring.CurrentValue );

		for( int i = 0; i < tubeNodes.Length; i++ )
		{
			// set tube node position
			// customvalue is to adjust the amplitude of specific tubenodes individually (e.g sandbag)
			// based on handle up/down values (eg 0.1 -> 0.12)
			tubeNodes[i].transform.localPosition = Utils.GetSineOffsetPosition(
				tubeNodeOriginalPositions[i], tubeNodes[i].transform.up, tubeNodeDist,
				tubeNodeOmega, Mathf.InverseLerp( handleRange.x, handleRange.y, _handleSpring.CurrentValue ) * 
				tubeNodes[i].customValue, i * 100
			);
		}
	}

	[Button]
	[DisableInEditorMode()]
	public void DebugToggleBlowing()
	{
		_isBlowing = !_isBlowing;
	}

	public void OnHoleEnter()
	{
		_sandbagSpring.TargetValue = _sandbagStartPos + Vector3.down * SANDBAG_MOVE_DIST;
		this._isBlowing = true;
		// The integer Random.Range excludes its upper bound, so this emits 5 to 9 sparks.
		sparkParticles.Emit( Random.Range( 5, 10 ) );
		AudioController.Play( "Spark" );
		fireParticles.Play();

		// Only one loop plays at a time; OnHoleExit stops it and clears the reference so the next
		// enter starts a fresh one.
		if( _blowLoop == null )
		{
			_blowLoop = AudioController.Play( "Leafblower" );
		}
	}

	public void OnHoleExit()
	{
		_sandbagSpring.TargetValue = _sandbagStartPos;
		this._isBlowing = false;
		fireParticles.Stop();

		if( _blowLoop != null )
		{
			_blowLoop.Stop();
			_blowLoop = null;
		}
	}
}
