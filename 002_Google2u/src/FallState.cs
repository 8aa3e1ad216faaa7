/*
 * Runs one physics object that can be collected into the hole. It sets up its rigidbody, shadow,
 * impact sounds and optional smoke trail, and keeps the object kinematic until a camera index is
 * reached or the game starts. Each physics step it pulls the object toward the hole, turns its
 * colliders off while it falls below ground, and marks it collected once it drops under a fixed
 * height. Collection and removal go through SetInHole to RM.levelSettings and RM.holeContents, and
 * the code expects RM.hole, RM.holePos and RM.cameraManager to be set. RespectHole and
 * RespectGround move the object and its children between the dead layer and its original layer.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Rigidbody))]
[SelectionBase]
public class FallState : MonoBehaviour
{	
	//state: things you can do when they're in the hole or if they're passed by a camera indeces
	[Header("Game State")]
	public bool winOnCollected;
	public bool forceWinOnCollected;
	public bool nextCamOnCollected; //go to the next camera after collected
	[Tooltip("If next cam on collected = true, cam manager wont go past this cam index")]
	public int maxCamIndex;
	[Tooltip("Not necessary to collect in order to finish level")]
	public bool dontCountInTotal; 
	public bool dontScaleHole; //dont make hole size bigger when this get's into hole (maybe if this is far away and you don't need to see it to make sure it's in)
	public bool isPinned; //starts off pinned
	public Transform holdsObjectInside; //holds sub object, parents subobject to this transform after the subobject gets in the hole.
	[Tooltip("for objects that start lodged in the ground")]
	public bool startSleeping; //sleeps rigidbody on start
	[Tooltip("if the object starts flying, turn on kinematic")]
	public bool startsFlying; //turn on kinematic until a certain cam first time
	[Tooltip("Stay kinematic until this index camera is hit")]
	public int freezeUntilCamera;
	public bool freezeUntilGameStart;
	public bool mustBeActiveInSet; //must be active in FallStateSet in order to complete
	public bool stickInHole;
	[HideInInspector]
	public bool ignoreCollection;
	[Tooltip("This item respawns if it gets stuck")]
	public RespawnInfo respawnInfo;
	public bool launchVertically;

    [Header("Audio")]
    public MusicAction musicAction;

	//rendering
	public bool hasFireEffects;
	public bool cantGetWet;
	
	//gameplay
	[Header("Gameplay")]
	public float scaleModifier = 1;
	[Tooltip("a detail object doesn't get added to the stack, it just disappears.")]
	public bool detailObject = true; //defaults to true

	public float throwForceMod = 1f;

	[Header("Rotations")]
	public bool launchWithRandomRotation = true;

	[Header("Rendering")]
	public bool hasShadow = true;
	public float shadowScale = 3;
	public bool canCatchFire = true;
	public bool onlyInvokeOnCollectedOnce = true;
	
	bool useGravityHack = true;
	public float overrideHoleUISize = -1;

	//event
	public UnityEngine.Events.UnityEvent onCatchFire;
    private bool invokedOnCollected = false;
    public UnityEngine.Events.UnityEvent onCollected;
    public System.Action OnObjectCollected; //wrapper for easier unity event system access
    public System.Action OnObjectLaunched; //wrapper for easier unity event system access
	
	/// <summary>
	/// Starts far in the past so the 30-frame no-bounce window stays closed until the first small
	/// upward collision.
	/// </summary>
	int lastCollisionFrame = -10000;
	int unbouncableFrameCount = 30;

	FakeShadow fakeShadow;
	
	Vector3 originalPosition;
	Quaternion originalRotation;
	
	Vector3 previous;
	Vector3 velocity;
	
	int originalLayer;
	FixedJoint pin;

	Renderer mainRenderer;
	Collider[] colliders;
	Rigidbody _rigidbody;         

	float _boundsMagnitude;

	const float FAKE_GRAVITY_MULTIPLIER = 1;

	HeadLookAt _lookAt;

	bool _inHole;
	bool _wasInHoleOnce; //make a big deal out of it if its the first time or the 2nd time saving etc
	bool _wasOnceVisible;
	float _respawnTimer;
	const float RESPAWN_MAX_TIME = 10f;

	/// <summary>
	/// World height below which an object that is still falling counts as having entered the hole.
	/// </summary>
	const float COLLECT_Y_POS = -7.284355f;



	bool respectHole;
	
	void Awake() {
		_rigidbody = GetComponent<Rigidbody>();
		// Diagonal length of the first collider's world bounds; it sets the extra gravity and
		// shrinks the radius the object is held within around the hole.
		_boundsMagnitude = GetComponent<Collider>().bounds.size.magnitude;
		if (startsFlying)
		{
			// Raises the unfreeze index to 1000, so FixedUpdate only frees the object at camera
			// index 1000 or after StopFlying or SetCamUnfreze changes the value.
			freezeUntilCamera = 1000;
			_rigidbody.isKinematic = true;
		}
		
		if (isPinned)
		{
			Pin();
		}
		
		// Any positive camera index or the game-start flag starts the body kinematic; the check at
		// the end of FixedUpdate lifts this.
		if (freezeUntilCamera > 0 || freezeUntilGameStart)
		{
			_rigidbody.isKinematic = true;
		}
		
		if (hasFireEffects)
		{
			GameObject go = Utils.CreateObjectFromResources("Particles/Smoke Trail", name + " Smoke Trail",transform) as GameObject;
			SmokeTrail st = go.GetComponent<SmokeTrail>();
			st.SetFollowTransform(transform);
			st.startActive = true;
		}
	}

	public void SetDetailObject(bool detail)
	{
		detailObject = detail;
	}
	
	public void UpdateColliders()
	{

		colliders = GetComponentsInChildren<Collider>();
	}
	
	void Start() {
		
		// An impact handler is added on every Start, while ImpactSounds is added only when the
		// object has none.
		gameObject.AddComponent<RigidbodyImpactHandler>();

		mainRenderer = GetComponentInChildren<Renderer>();

		originalPosition = transform.position;
		originalRotation = transform.rotation;
		originalLayer = gameObject.layer;


		UpdateColliders();
		// Calls TryWake every 0.75 s, starting after 1 s, so bodies on the dead layer are woken
		// again even if they fell asleep.
		InvokeRepeating("TryWake", 1f, 0.75f);
		if (startSleeping)
			_rigidbody.Sleep();
		
		AddShadow();
		
		ImpactSounds impactSounds = gameObject.GetComponent<ImpactSounds>();
		
		if (impactSounds == null) {
			impactSounds = gameObject.AddComponent<ImpactSounds>();
		}

		_lookAt = GetComponent<HeadLookAt>();
	}
	
	public void OnCollected() {
		// Same as !onlyInvokeOnCollectedOnce || !invokedOnCollected; in once-only mode every call
		// after the first does nothing.
		if (!onlyInvokeOnCollectedOnce || (onlyInvokeOnCollectedOnce && !invokedOnCollected))
        {
            invokedOnCollected = true; 
			if (onCollected != null){ onCollected.Invoke(); }
            if (OnObjectCollected != null)
            {
                Debug.Log("On Object Collected");
                OnObjectCollected();
            }
        }	
	}
	public void OnLaunched() {
		if (OnObjectLaunched != null) {
			Debug.Log("Launched");
			OnObjectLaunched();
		}
		if (_lookAt) {
			_lookAt.OnLaunch();
			Debug.Log("On launched with head look at");
		}
	}
	
	/// <summary>
	/// Works on the array filled by UpdateColliders in Start; call UpdateColliders again after
	/// child colliders are added or removed.
	/// </summary>
	void SetColliders(bool collidersOn)
	{
		for (int i = 0; i < colliders.Length; i ++)
		{
			colliders[i].enabled = collidersOn;
		}
	}
	
	public Rigidbody GetRigidbody() {
		return _rigidbody;
	}
	
	void AddShadow()
	{
		if (hasShadow)
		{
			FakeShadow fs = GetComponent<FakeShadow>();
			if (fs == null)
			{
				fakeShadow = gameObject.AddComponent<FakeShadow>() as FakeShadow;
				fakeShadow.SetScale(shadowScale);
			} else
			{
				fakeShadow = fs;
				fakeShadow.SetScale(shadowScale);
			}
		}
	}
	
	public void RemoveShadow()
	{
		if (fakeShadow){
			fakeShadow.RemoveShadow();
		}
		hasShadow = false;
	}
	
	/// <summary>
	/// Resets the object to its spawn point with zero velocity, emits five respawn particles, waits
	/// one frame, then scales it up from zero with an elastic ease.
	/// </summary>
	IEnumerator Respawn()
	{
		_respawnTimer = 0f;
		// A zero vector means no alternate point was set, so the starting position from Start is
		// used.
		if (respawnInfo.alternateSpawnLocation != Vector3.zero)
		{
			transform.position = respawnInfo.alternateSpawnLocation;
		}
		else
		{
			transform.position = originalPosition;
		}

		transform.rotation = originalRotation;
		_rigidbody.velocity = Vector3.zero;

		RM.respawnParticles.transform.position = transform.position;
		RM.respawnParticles.Emit(5);
		AudioController.Play("Pop");

		yield return null;

		iTween.ScaleFrom(
			gameObject,
			iTween.Hash(
				"scale", Vector3.zero,
				"time", 0.75f,
				"easetype", iTween.EaseType.easeOutElastic
			)
		);
	}
	
	void MoveToOriginalPosition()
	{
		transform.position = originalPosition;
		if (startSleeping){
			_rigidbody.Sleep();
		}
	}
	
	/// <summary>
	/// Keeps other within distance of center by lerping it back toward center, then restores its
	/// old height so only x and z change. Example: center at the origin, other at (6,0,8), distance
	/// 5: delta 100 &gt; 25, realDist 10, lerp 0.5, so other moves to (3,0,4).
	/// </summary>
	void KeepDistance(
		Vector3 center, 
		Transform other, 
		float distance
	){
		
		float oldY = other.position.y;
		
		float dist = distance*distance;
		float delta = (center - other.position).sqrMagnitude;
		
		// Is it too far?
		if (delta > dist) {
			float realDist = Mathf.Sqrt(delta);
			float lerp = distance / realDist;
			other.position = Vector3.Lerp(center, other.position, lerp);
		}
		
		Vector3 newPosition = other.position;
		newPosition.y = oldY;
		other.position = newPosition;
	}

	/// <summary>
	/// Passing true reports collection to level settings and hole contents on every call, not only
	/// the first; passing false reports removal and turns the colliders back on.
	/// </summary>
	public void SetInHole(bool inHole) {
		_inHole = inHole;
		if (inHole)
		{
			if (!_wasInHoleOnce) // first time
			{
				_wasInHoleOnce = true;
			}
			RM.levelSettings.OnCollect(this);
			RM.holeContents.AddToHole(gameObject);
		} 
		else 
		{
			RM.levelSettings.OnRemove(this);
			SetColliders(true);
		}
	}


	void Update(){		
	}

	void FixedUpdate() {
		if (RM.hole != null)
		{
			if (useGravityHack)
			{
				UpdateGravityHack();
			}

			// Below y = -1 the colliders are off while the object falls faster than 0.1 downward
			// and on otherwise, so it drops through without contacts but can collide again once it
			// slows or rises.
			if (transform.position.y < -1f) {
				if( _rigidbody.velocity.y < -0.1f){
					SetColliders(false);
				} else {
					SetColliders(true);
				}
			}
		
			// Collection needs the object to be outside the hole, not ignored, below COLLECT_Y_POS
			// and still falling.
			if (!_inHole && !ignoreCollection){
				if (transform.position.y < COLLECT_Y_POS) {						
					
					if (_rigidbody.velocity.y < -0.1f){
						SetInHole(true);
					}
				}
			}

			if (RM.holePos != Vector3.zero)
			{
				if (transform.position.y < 0f - 0.075f)
				{
					if (transform.position.y > -40f)
					{
						if (RM.holePos == Vector3.zero)
						{
							Debug.LogWarning("Something's wrong...");
						}

						// Radius the object is held within around the hole: 80% of the hole's x
						// scale minus a tenth of the bounds size. For example, scale 5 and bounds
						// 2 give 4 - 0.2 = 3.8.
						float d = 0.8f * RM.hole.localScale.x - _boundsMagnitude * 0.1f;

						if (!_rigidbody.isKinematic)
						{
							Vector3 holdsHolePos = RM.holePos;
							holdsHolePos.y = transform.position.y;
							float distance = Vector3.Distance(holdsHolePos, transform.position);
							// Within 5 units of the hole horizontally, the object is clamped
							// inside that radius and then eased 5% per step toward the hole's x/z
							// center.
							if (distance < 5f)
							{
								KeepDistance(RM.holePos, transform, d);
								
								Vector3 pos = transform.position;
								pos.x = RM.holePos.x;
								pos.z = RM.holePos.z;
								transform.position = Vector3.Lerp(transform.position, pos, 0.05f);
							}
						}
					}
				}
			}

			// This is the hole's own movement per second between physics steps, not the
			// rigidbody's velocity. It is added as force to objects below the hole that are moving
			// upward, so they follow a moving hole.
			velocity = (RM.holePos - previous) / Time.deltaTime;  
			previous = RM.holePos; //this van really only be used if the item is still directly over the hole.
			
			if (_rigidbody.velocity.y > 0f)
			{
				if (transform.position.y < RM.holePos.y - 0.5f)
				{
					_rigidbody.AddForce(velocity);
				}
			}
		}
		
		// Floor at y = -60: the object is stopped and held at that height.
		if (transform.position.y < -60f)
		{
			_rigidbody.velocity = Vector3.zero;
			transform.SetPositionY(-60f);
		}
		
		if (_rigidbody.isKinematic)
		{
			// Unfreezes when the camera is not moving (or is set as always moving) and either the
			// camera index has reached freezeUntilCamera or there is no camera freeze and no
			// game-start freeze. An object with freezeUntilGameStart stays kinematic here until
			// another caller clears the flag or calls Unfreeze.
			if (freezeUntilCamera > 0 
			    && freezeUntilCamera <= RM.cameraManager.GetIndex() 
			    && (!RM.cameraManager.GetMoving() || RM.cameraManager.GetIsAlwaysMoving())
			    ||
			    freezeUntilCamera <= 0 && !freezeUntilGameStart 
			    && (!RM.cameraManager.GetMoving() || RM.cameraManager.GetIsAlwaysMoving())
			    ){ 
				Unfreeze();
			}
		}
	}
		
	
	
	public void SetCamUnfreze(int cam)
	{
		freezeUntilCamera = cam;
	}
	
	/// <summary>
	/// Index 999 keeps FixedUpdate from unfreezing the object until the camera index reaches it or
	/// SetCamUnfreze lowers it.
	/// </summary>
	public void Freeze()
	{
        _rigidbody.isKinematic = true;  
        freezeUntilCamera = 999;
    }
	
	public void Unfreeze()
	{
        _rigidbody.isKinematic = false;
		_rigidbody.WakeUp();
	}
	
	/// <summary>
	/// Only affects startsFlying objects. It makes the body dynamic, clears the camera freeze and,
	/// if the object is parented, detaches it and destroys the old parent. startsFlying is cleared
	/// only when there is a parent.
	/// </summary>
	public void StopFlying()
	{
		if (startsFlying)
		{
			Debug.Log("Hit flying object");
			_rigidbody.isKinematic = false;
			freezeUntilCamera = 0;
            if (transform.parent != null)
            {
                Transform pT = transform.parent;
                transform.parent = null;
                startsFlying = false;
                Destroy(pT.gameObject);
            }
		}
	}
	
	/// <summary>
	/// Moves the object and every child not on layer 22 to the dead layer, switches to continuous
	/// collision detection and wakes the body; TryWake then keeps waking it.
	/// </summary>
	public void RespectHole()
	{
		gameObject.layer = Globals.deadLayer;
		respectHole = true;
		Transform[] transforms = transform.GetComponentsInChildren<Transform>();

		for (int i = 0; i < transforms.Length; i ++)
		{
			if (transforms[i].gameObject.layer != 22)
			{
				transforms[i].gameObject.layer = Globals.deadLayer;	
			}
			
		}
		_rigidbody.collisionDetectionMode = CollisionDetectionMode.Continuous;
		_rigidbody.WakeUp();
	}
	
	public bool GetRespectHole()
	{
		return respectHole;
	}
	
	/// <summary>
	/// Reverses RespectHole by restoring originalLayer on the object and its children not on layer
	/// 22; collision detection stays continuous.
	/// </summary>
	public void RespectGround()
	{
		respectHole = false;
		gameObject.layer = originalLayer;
		Transform[] transforms = transform.GetComponentsInChildren<Transform>();

		for (int i = 0; i < transforms.Length; i ++)
		{
			if (transforms[i].gameObject.layer != 22)
			{
				transforms[i].gameObject.layer = originalLayer;
			}
		}
		_rigidbody.collisionDetectionMode = CollisionDetectionMode.Continuous;
	}
	
	public void SetOriginalLayer(int layer, bool setImmediately = true)
	{
		originalLayer = layer;
		gameObject.SetLayer(originalLayer, false);
	}
	
	public void TryWake() {
		if (gameObject.layer == Globals.deadLayer)
		{
			_rigidbody.WakeUp();
		} 
	}
	
	/// <summary>
	/// Adds at most one FixedJoint; with no connected body assigned here, the joint holds the
	/// object to the world.
	/// </summary>
	public void Pin()
	{
		if (pin == null)
		{
            pin = gameObject.AddComponent<FixedJoint>();
			print("added pin");
		}
	}
	
	public void UnPin()
	{
		if (pin != null)
		{
			Destroy(pin);
			print ("removed pin");
		}
	}
	
	void OnDrawGizmos () {
		if (nextCamOnCollected){ Gizmos.DrawIcon(transform.position, "cameraGizmo.psd", false); }
		if (winOnCollected) { Gizmos.DrawIcon(transform.position, "winGizmo.psd", false); }
		if (freezeUntilCamera > 0 && Globals.showFallstateMarkers)
		{
			// Builds the icon name from freezeUntilCamera and picks the selected version when that
			// index matches Globals.debugCamIndex.
			string iconPath = "FallState Gizmos/GizmoF" + freezeUntilCamera;
			if (Globals.debugCamIndex == freezeUntilCamera)
			{
				iconPath += "_Selected.psd";
			} else {
				iconPath += "_Deselected.psd";
			}
			Gizmos.DrawIcon(transform.position + Vector3.up * 0.25f, iconPath, false); 
		}
	}

	/// <summary>
	/// Adds downward acceleration equal to bounds size minus 1, never negative, so only objects
	/// larger than 1 get it; bounds 3 gives 2 extra units/s². Within 30 frames of a small bounce it
	/// also keeps cancelling small upward velocity.
	/// </summary>
	void UpdateGravityHack()
	{
		float amount = _boundsMagnitude;
		amount = Mathf.Max(0f, amount - 1f);
		amount *= FAKE_GRAVITY_MULTIPLIER;
		_rigidbody.AddForce(Vector3.down * amount, ForceMode.Acceleration);

		if (lastCollisionFrame + unbouncableFrameCount >= Time.frameCount)
		{
			StopBounce();
		}
	}
	
	/// <summary>
	/// An upward speed greater than 0 but no larger than the mass value counts as a small bounce:
	/// it is zeroed and the frame is stored to open the 30-frame window.
	/// </summary>
	void OnCollisionEnter(Collision c) 
	{
		if (_rigidbody.velocity.y > 0f)
		{
			if (_rigidbody.velocity.y <= _rigidbody.mass)
			{
				StopBounce();
				lastCollisionFrame = Time.frameCount;
			}
		}
			
	}
	
	/// <summary>
	/// Zeroes an upward y velocity in the range (0, mass]; anything else closes the window by
	/// pushing lastCollisionFrame back.
	/// </summary>
	void StopBounce()
	{
		Vector3 velocity = _rigidbody.velocity;
		if (velocity.y > 0f)
		{
			if (velocity.y <= _rigidbody.mass)
			{
				velocity.y = 0f;
				_rigidbody.velocity = velocity;
				return;
			}
		}
		lastCollisionFrame = -1000;
	}
	
	/// <summary>
	/// Adds Burning only when none is present and fires onCatchFire; canCatchFire then stays false,
	/// so later hits do nothing.
	/// </summary>
	void OnFlareHit()
	{
		if (canCatchFire)
		{
			if (GetComponent<Burning>() == null)
			{
				Debug.Log("Hit me!!"); 
				gameObject.AddComponent<Burning>();
				if(onCatchFire != null){ onCatchFire.Invoke(); }
				canCatchFire = false;
			}
		}
	}
	
	void OnDrawGizmosSelected() {

		if (hasShadow)
		{
			Vector3 shadowHeight = transform.position;
			shadowHeight.y = 0.01f;
			float distToGround = transform.GetPositionY();
			// Circle radius grows slowly with height; shadowScale 3 at height 10 gives (3 + 0.1) *
			// 0.4 = 1.24.
			float sizeOfCircle = (shadowScale + distToGround * 0.01f)*0.4f; 
			Gizmos.color = Color.grey;
			Utils.DrawCircle(shadowHeight, sizeOfCircle);
			Gizmos.DrawLine(transform.position, shadowHeight);
		}

		respawnInfo.DrawGizmos(transform.position);
	}

	public FakeShadow GetFakeShadow() {
		return fakeShadow;
	}
}

/// <summary>
/// Per-object respawn settings; Respawn reads alternateSpawnLocation and treats Vector3.zero as
/// unset, and the gizmo shows the minimum respawn height when respawnIfStuck is on.
/// </summary>
[System.Serializable]
public class RespawnInfo {
	public bool respawnIfStuck;
	public bool respawnIfInvisible;
	public Vector3 alternateSpawnLocation;
	public bool mustFallInHoleFirst = true;
	public float minimumRespawnHeight = 2;

	public void DrawGizmos(Vector3 position) {
		Gizmos.color = Color.blue;
		if (respawnIfStuck) {
			Vector3 spawnHeight = position;
			spawnHeight.y = minimumRespawnHeight;
			Utils.DrawCircle(spawnHeight, 1);
			Gizmos.DrawLine(position, spawnHeight);
		}
		if (alternateSpawnLocation != Vector3.zero) {
			Gizmos.DrawWireSphere(alternateSpawnLocation, 0.25f);
		}
	}
}
