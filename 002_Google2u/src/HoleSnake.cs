/*
 * Keeps a chain of jointed snake segments attached below the moving hole and slides the chain in
 * or out on request. Each physics step places the kinematic base at the hole's position plus
 * currentHoleOffset. It then pulls any segment that strays too far back under its predecessor.
 * SetSnakeHole runs one transition coroutine at a time, which shrinks or unshrinks the hole
 * through RM.holeScale, switches segment layers and eases the offset between its shown and hidden
 * values.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HoleSnake : MonoBehaviour {
	public GameObject snakeHolder;
	public ConfigurableJoint[] joints;
	public float jointDist;
	public float jointTolerance = 0.5f;
	public Vector3 holePositionOffset = Vector3.zero;
	public Vector3 hiddenHolePositionOffset = Vector3.zero;
	public GameObject snakeBaseJoint;
	private Rigidbody baseRigidbody;
	private Rigidbody holeRigidbody;
	private Vector3 currentHoleOffset; //Snake move back / forth with hole
	private Vector3[] jointStartLocations;
	public float delayBeforeSnake;
	public float snakeTransitionTime = 1.2f;
	public bool startOn;
	bool hasTriggeredSnakeDangerLevel;

	[Header("Level Specific")]
	public bool triggerSnakeDangerLevel = true;
	public float triggerSnakeDangerLevelRatio = 0.6f;

	// Squeezing and collision manipulation:
	public GameObject changeCollisionLayer;
    private const int startLayer = 0;
	public int snakeCollisionLayer;
	public float holeShrinkScale = 1f;
	public HoleSnakeRattle snakeRattle;
	private bool _isOn = false;
	public float vel = 10f;

	Coroutine snakeMoveCoroutine;
	private int issuedShrinks = 0;

	// Use this for initialization
	void Start ()
	{
		baseRigidbody = snakeBaseJoint.GetComponent<Rigidbody>();
		baseRigidbody.isKinematic = true;
		for (int i = 0; i < joints.Length; i++)
		{
			SetJointsLayer(LayerMask.NameToLayer("NoCollision"));
			// Mass falls along the chain: with 5 joints the masses are 0.5, 0.4, 0.3, 0.2 and 0.1.
			joints[i].GetComponent<Rigidbody>().mass = (joints.Length - i) * 0.1f;
		}
		// Needs at least two joints. The spacing of the first pair becomes the rest length the
		// clamp tests against.
		jointDist = Vector3.Distance(joints[0].transform.position, joints[1].transform.position);
		jointStartLocations = new Vector3[joints.Length];
		for (int i = 0; i < joints.Length; i++)
		{
			jointStartLocations[i] = joints[i].transform.localPosition;
		}
		holeRigidbody = RM.holeMovement.GetRigidbody();

		_isOn = startOn;

		if( startOn )
		{
			currentHoleOffset = holePositionOffset;
		}
		else
		{
			currentHoleOffset = hiddenHolePositionOffset;
		}

		// Squeezing initialization
		if( changeCollisionLayer )
		{
			changeCollisionLayer.layer = startLayer;
			SetCollisionLayer(snakeCollisionLayer);
		}

		snakeRattle.Mute(startOn);
	}

	public void SetJointsLayer(int layer)
	{
		for( int i = 0; i < joints.Length; i++ )
		{
			joints[i].gameObject.SetLayer(layer);
		}
	}

	public void SetCollisionLayer(int newLayer)
	{
		if( changeCollisionLayer )
		{
			changeCollisionLayer.SetLayer(newLayer, true);
		}
	}


    private void Update()
    {
		if( DebugControls.Key(KeyCode.S) )
		{
			// Testing:
			SetSnakeHole(!_isOn);
		}
    }

    // Update is called once per frame
	void FixedUpdate ()
	{
		UpdateFollowHole();
		UpdateClamp();
	}

	public void SetSnakeHole(bool on)
	{
		// Stopping the previous transition keeps two coroutines from competing over
		// currentHoleOffset. A routine stopped during its delay never issued its shrink, and
		// issuedShrinks accounts for that.
		if( snakeMoveCoroutine != null )
		{
			StopCoroutine(snakeMoveCoroutine);
		}
		snakeMoveCoroutine = StartCoroutine(SnakeMoveRoutine(on));
	}

	private IEnumerator SnakeMoveRoutine(bool on)
	{
		// Segments do not collide while moving, and they regain the Fall layer only after a
		// showing transition's shrink.
		SetJointsLayer(LayerMask.NameToLayer("NoCollision"));

		if( on )
		{
			float delayTimer = 0f;
			while( delayTimer <= delayBeforeSnake )
			{
				yield return 0;
				delayTimer += 1f * Time.deltaTime;
			}
			// Applied after the delay. The count lets an unshrink pair only with a shrink that was issued.
			RM.holeScale.ChangeScale(HoleScale.ScaleAction.shrink, holeShrinkScale);
			issuedShrinks++;
			SetJointsLayer(LayerMask.NameToLayer("Fall"));
		}
		else
		{
			if( issuedShrinks > 0 )
			{
				Debug.Log("unshrinking");
				RM.holeScale.ChangeScale(HoleScale.ScaleAction.unshrink, holeShrinkScale);
				issuedShrinks--;
			}
		}
		// Both directions activate the snake so that a retreat stays visible; the off case
		// deactivates it only after the ease.
		_isOn = true;
		snakeHolder.SetActive(true);

		Vector3 goalOffset = holePositionOffset;
		// Starting from the current offset lets a reversed transition continue from where the
		// interrupted one stopped.
		Vector3 startOffset = currentHoleOffset;
		if( !on )
		{
			goalOffset = hiddenHolePositionOffset;
		}
		float timer = 0f;
		while( timer <= snakeTransitionTime )
		{
			// t is read before the timer advances, so the first frame eases from exactly 0.
			float t = timer / snakeTransitionTime;
			timer += 1f * Time.deltaTime;
			currentHoleOffset = Vector3.Lerp(startOffset, goalOffset, TorvaBexEasing.EaseOutBack(0f, 1f, t));
			yield return 0;

			// Fires at most once per component, when a showing transition passes the ratio. With
			// 0.6 and 1.2 s, that is about 0.72 s in.
			if (triggerSnakeDangerLevel && t > triggerSnakeDangerLevelRatio && !hasTriggeredSnakeDangerLevel && on)
			{
				hasTriggeredSnakeDangerLevel = true;
				FindObjectOfType<RangerRadio>().OnDangerEvent(1);
			}
		}
        ForceClamp();

		if( !on )
		{
			_isOn = false;
			snakeHolder.SetActive(false);
			SetCollisionLayer(startLayer);
		}

		snakeRattle.Mute(!on);
	}

	private const float CLAMP_DIST = 1f;

	void UpdateClamp()
	{
		for (int i = 1; i < joints.Length; i++)
		{
            // A segment further than jointDist + jointTolerance from its predecessor is moved to
            // the predecessor's x and z and keeps its own height.
            if (Vector3.Distance(joints[i].transform.position, joints[i-1].transform.position) > jointDist + jointTolerance)
            {
                Vector3 jointPos = joints[i - 1].transform.position;
                jointPos.y = joints[i].transform.position.y;
                joints[i].transform.position = jointPos;
            }
			joints[i].GetComponent<Rigidbody>().AddForce(holeRigidbody.velocity * vel * Time.deltaTime);
		}
	}

    void ForceClamp()
    {
        for (int i = 1; i < joints.Length; i++)
        {
            Vector3 jointPos = joints[i - 1].transform.position;
            jointPos.y = joints[i].transform.position.y;
            joints[i].transform.position = jointPos;
        }
    }

	void UpdateFollowHole()
	{
		// Adding one step of hole velocity places the base where the hole will be after this
		// physics step.
		snakeBaseJoint.transform.position = holeRigidbody.transform.position + (holeRigidbody.velocity * Time.deltaTime) + currentHoleOffset;
	}

	public bool IsOn()
	{
		return _isOn;
	}
}
