/*
 * Tracks a last-in, first-out pile of objects that have dropped into a hole, reacts to each
 * arrival by its tag, and launches the top object back out. AddToHole runs the new object through
 * TestCombination against every object already in the pile, fires any tag effects, then pushes the
 * object and grows the hole. Remove does the reverse: it pops the top, launches it through
 * LaunchObject and LaunchRigidbody, and undoes the growth and the collection count. The water and
 * fire flags change what a launch does. AddBunnies is a long coroutine that ends by calling Remove
 * repeatedly while inLaunchSequence makes AddToHole swallow anything that arrives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HoleContents : MonoBehaviour {
	/// <summary>
	/// The pile in arrival order; the last element is the top and is the one Remove launches next.
	/// </summary>
	List<GameObject> contents;
	public Texture2D genericHUDTexture;
	bool water;
	bool fire;
	/// <summary>
	/// True when the current fire was lent by a rocket (see LaunchRocket) and should go out once
	/// the rocket leaves.
	/// </summary>
	bool temporaryFire;
	public bool preLaunchAbility;
	/// <summary>
	/// Index into the kid bunny list that carries over across bunny sets; nothing here sets it back
	/// to zero.
	/// </summary>
	int numBunnies;
	private HoleParticles holeParticles;

	void Awake () {
		// Must exist before anything calls AddToHole or Remove, which is why it is created in
		// Awake rather than Start.
		contents = new List<GameObject>();

		holeParticles = new HoleParticles();

		#region Heart Particles
		//Heart particles
		var heartParticles = Utils.CreateObjectFromResources("Particles/Heart Particles 3d", "Heart Particles", transform.parent);
		heartParticles.transform.position = transform.position;
		// The localPosition assignment overrides the world position set just above, so these
		// particles end up at the parent's origin.
		heartParticles.transform.localPosition = new Vector3(0.0f, 0, 0);
		heartParticles.transform.localScale = Vector3.one;
		holeParticles.heartParticles = heartParticles.GetComponent<ParticleSystem>();
		#endregion

		#region Heart Emit Particles
		//Heart emit particles
		var heartEmitParticles = Utils.CreateObjectFromResources("Particles/Heart Emit Particles 3d", "Heart Emit Particles", transform.parent);
		heartEmitParticles.transform.position = transform.position;
		heartEmitParticles.transform.localPosition = new Vector3(0.0f, 0, 0);
		heartEmitParticles.transform.localScale = Vector3.one;
		holeParticles.heartEmitParticles = heartEmitParticles.GetComponent<ParticleSystem>();
		#endregion

		#region Dirt Particles
		//Dirt particles
		var dirt_pgo = Utils.CreateObjectFromResources("Particles/Dirt Particles", "Dirt Particles", transform.parent);
		holeParticles.dirtParticles = dirt_pgo.GetComponent<ParticleSystem>();

		// The emitter is placed under the hole's parent, so it moves with it rather than with the
		// hole itself.
		holeParticles.dirtParticles.transform.position = transform.parent.position; //So that it stays with the hand
		#endregion

		#region Smoke Particles
		//Smoke particles
		var smoke_pgo = Utils.CreateObjectFromResources("Particles/Smoke Particles", "Smoke Particles", transform.parent);
		holeParticles.smokeParticles = smoke_pgo.GetComponent<ParticleSystem>();

		holeParticles.smokeParticles.transform.position = transform.parent.position; //So that it stays with the hand
		#endregion

		#region Feather Particles
		//Feather particles
		var feather_pgo = Utils.CreateObjectFromResources("Particles/Feather Particles", "Feather Particles", transform.parent);
		holeParticles.featherParticles = feather_pgo.GetComponent<ParticleSystem>();

		holeParticles.featherParticles.transform.position = transform.parent.position; //So that it stays with the hand
		#endregion

		#region Smoke Trail
		//Smoke Trail
		var smokeTrail_pgo = Utils.CreateObjectFromResources("Particles/Smoke Trail", "Smoke Trail", null);
		holeParticles.smokeTrail = smokeTrail_pgo.GetComponent<SmokeTrail>();

		holeParticles.smokeTrail.transform.position = transform.parent.position;
		holeParticles.smokeTrail.startActive = false;
		holeParticles.smokeTrail.followsHole = true;
		#endregion
	}

	void Start(){
		// If no object with this name exists, waterParticles stays unassigned.
		if(GameObject.Find("Player Water Particles") != null){
			holeParticles.waterParticles = GameObject.Find("Player Water Particles").GetComponent<ParticleSystem>();
		}
	}

	// Call when creating a new tournament level!
	public void Reset(){
		Debug.Log("Resetting hole contents");

		// Uses the setters rather than clearing the flags directly, so the launch state, the water
		// animation, the smoke trail and the fire audio are reset too.
		SetWater(false);
		SetFire(false, false);

		contents.Clear();
		contents.TrimExcess();
	}


	public int GetCount(){
		return contents.Count;
	}

	void Paint()
	{
	}

	public void AddToHole(GameObject p) {
		bool skipped = false;
		Debug.Log("Adding: " + p.name);

		var fallState = p.GetComponent<FallState>();
		// During the bunny shoot-out, an arriving object is hidden and counted but never enters
		// the pile, so it cannot be launched again.
		if (inLaunchSequence) {
			if (fallState.winOnCollected) {
				RM.game.numCollected++;
			}
			p.SetActive(false);
			RM.holeScale.ChangeScale(HoleScale.ScaleAction.up, fallState.scaleModifier);
			return;
		}

		// After this swap, p is the inner object, but fallState still belongs to the outer one and
		// supplies the win flags and scale modifier used below.
		if(fallState.holdsObjectInside != null){
			print("Swapping out " + p.name + " for its contents");
			p = fallState.holdsObjectInside.gameObject;
		}

		if(fallState.musicAction == MusicAction.StartMusic){
			RM.musicManager.StartMusic();
			Debug.Log((p.name + "  is starting music"));
			// StartMusic is consumed so that the same object cannot restart the music on a later
			// add; StopMusic is left in place.
			fallState.musicAction = MusicAction.None;
		}else if(fallState.musicAction == MusicAction.StopMusic){
			RM.musicManager.StopMusic();
		}

		if (contents.Count > 0) {
			//Fold together certain objects
			var top = contents[contents.Count - 1];//Top of the pile
			if(top != null){
				// Only the top of the pile is compared, so a duplicate lower down is not caught
				// here.
				if(object.Equals(p, top)){
					skipped = true;
					Debug.Log("tried to add something i already had: " + p.name);
				}

				// TestCombination can remove entries from contents, and changing a list inside its
				// own foreach throws, so the loop walks a copy.
				var newContents = new List<GameObject>();
				foreach(GameObject t in contents){
					newContents.Add(t);
				}

				foreach (GameObject j in newContents) {
					// p is threaded through every pile item; once a combination consumes it and
					// returns null, each later call returns null at once.
					p = TestCombination(p, j);
				}
			}
		}

		if(p == null){
			Debug.Log("What");
		}
		if (p != null && !skipped) {
			// Buzz
			RM.os1RumbleManager.Rumble_AddToHole();

			fallState.OnCollected();

			// A GameObject has only one tag, so at most one of these tag branches fires for a
			// given object.
			if (p.gameObject.CompareTag ("snakehole")) {
				HoleSnake holeSnake = GameObject.FindObjectOfType<HoleSnake>();
				if (holeSnake) holeSnake.SetSnakeHole(true);
				else Debug.LogError("No HoleSnake found in this scene");
			}

			if(p.gameObject.CompareTag("bunny")){
				var checkBunnies = GameObject.FindObjectOfType<CheckForNumberOfBunnies>();
			   	checkBunnies.OnCollectBunny();
			}

			if(p.gameObject.CompareTag("fire"))
			{
				SetFire();
			}

			if(p.gameObject.CompareTag("paint"))
			{
				Paint();
			}

			if(p.gameObject.CompareTag("flashlight")){
				RM.flashlight.OnCollectBattery();
				// This is now part of battery
			}

			if(p.gameObject.CompareTag("battery")){
				RM.flashlight.OnCollectBattery();
			}

			if(p.gameObject.CompareTag("waterblaster")){
				SetWater();
			}

			if (p.gameObject.CompareTag("rocket")) {
				Rocket r = p.GetComponent<Rocket>();
				// A rocket launches if it is already lit or if the hole is burning when it
				// arrives.
				if (r.GetLit() || GetFire()) {
					Debug.Log("Got a lit rocket");
					StartCoroutine(LaunchRocket(p.GetComponent<Rocket>()));
				}else{
					Debug.Log("Got an unlit rocket");
				}
			}

			if(p.gameObject.CompareTag("flammable") && fire){
				GameObject.FindObjectOfType<FireFlare>().OnFlare();
			}

			if(p.gameObject.CompareTag("forceflare")){
				GameObject.FindObjectOfType<FireFlare>().OnFlare();
			}

			if (p.gameObject.CompareTag ("swapper")) {
				RM.hudCameraSwap.SetState(true, p.gameObject.GetComponent<Swapper>().goalCam);
			}

			if(p.CompareTag("tornado")){
				RM.tornado.OnCollectRotor();
			}

			if(p.CompareTag("musicalinstrument")){
				SetMusic(true, p);
			}

			// Ants stop here after rumble and OnCollected, so they never join the pile, grow the
			// hole or count toward a win.
			if (p.GetComponent<AntBehavior>() != null) {
				RespawnableObject.CheckRespawnable(p);
				return;
			}

			//Unparent if directly parented by hand
			var fixedJoints = p.gameObject.GetComponents<FixedJoint>();
			foreach(FixedJoint f in fixedJoints){
				Debug.Log("Unparenting!");
				Destroy(f);
			}

			//Add to local list
			if(!p.GetComponent<FallState>().detailObject){
				contents.Add(p.gameObject);
				// The new object becomes the launch target right away, matching its place as the
				// new top.
				RM.abilitiesManager.SetLaunch(true, p.gameObject, true);
			}

			bool dontScale = false;

			// Objects tagged shrink skip growth on the way in; Remove treats them the other way
			// round.
			if (p.gameObject.CompareTag ("shrink")) {
				dontScale = true;
			}

			if (fallState.forceWinOnCollected) {
				RM.game.OnWin();
			}

			if(fallState.winOnCollected){
				RM.game.numCollected++;
			}

			if (!dontScale) {
				var p_scaleModifier = fallState.scaleModifier;
				RM.holeScale.ChangeScale(HoleScale.ScaleAction.up, p_scaleModifier);
			}
			AudioController.Play("Hole Stretch");
		}
	}

	public bool Remove(bool launch = true, bool bypass = false) {
		//Launch an object

		if(RM.abilitiesManager.launchUnlocked || bypass){

			// With water in the hole, a launch blasts water instead, and the pile is left
			// untouched. LaunchDirtParticles then plays the water effect and clears the water
			// flag.
			if(water){
				Invoke("LaunchDirtParticles", 0.01f);
				RM.water.Blast();
				return false;
			}

			// Any failed condition, including an empty pile, falls through to the gear shake and
			// rumble feedback below.
			if(contents.Count > 0 && RM.holeTriggerTop.GetLaunchValid() && !RM.cameraManager.GetMoving() && RM.substanceManager.GetSubstance() != HoleSubstanceManager.Substance.Cement){
				RM.gameUI.OnHoleObjectLaunch();

				//Set launch state to the next object (imediately)
				if(contents.Count - 2 >= 0){
					RM.abilitiesManager.SetLaunch(true, contents[contents.Count - 2], false);
				}else{
					RM.abilitiesManager.SetLaunch(false, null, false);
				}

				// This exit comes after the launch target has already moved to the next object,
				// but nothing has been popped.
				if(RM.tornado != null && RM.tornado.GetActivated()) {
					return false;
				}

				Vector3 pos = transform.position;
				pos += transform.up * 3;

				//Take the camera controller and do some shit with it
				RM.cameraManager.Shake();

				//Set object to be the top, remove from contents
				GameObject obj = contents[contents.Count - 1];
				contents.RemoveAt(contents.Count - 1);
				// A destroyed entry is still removed from the pile, but the method then returns
				// false, so the caller sees no launch.
				if(obj != null){

					//Special particle events
					if(obj.CompareTag("fire")){
						SetFire(false);
					}

					if(obj.CompareTag("musicalinstrument")){
						SetMusic(false, obj);
					}

					if(obj.CompareTag("chicken")){
						holeParticles.featherParticles.Emit(10);
						AudioController.Play("Chicken Hole");
					}

					if (obj.gameObject.CompareTag ("swapper")) {
						RM.hudCameraSwap.SetState (false, null);
					}

					if (obj.gameObject.CompareTag ("bunny")) {
						var checkBunnies = GameObject.FindObjectOfType<CheckForNumberOfBunnies>();
						checkBunnies.OnRemoveBunny();
					}

					// With launch false, the object is still popped and every effect below is
					// undone, but it is not moved or pushed.
					if (launch) {
						LaunchObject(obj);
					}

					// UNdo the previous changes we did to the object on launch 
					var fallState = obj.GetComponent<FallState>();
					var p_scaleModifier = obj.GetComponent<FallState>().scaleModifier;

					//scale hole
					if(!fallState.dontScaleHole){
						if (obj.CompareTag ("shrink")) {
							//reduce scale if it was increased on add
							RM.holeScale.ChangeScale(HoleScale.ScaleAction.up, p_scaleModifier);
						} else {
							// This mirrors the growth applied in AddToHole, using the same
							// scaleModifier.
							RM.holeScale.ChangeScale(HoleScale.ScaleAction.down, p_scaleModifier);
						}
					}

					if (fallState.winOnCollected) {
						RM.game.numCollected--;
					}

					fallState.SetInHole(false);
					fallState.OnLaunched();

					// True only when a real object left the pile; AddBunnies counts its shots
					// using this value.
					return true;
				}
				return false;
			}
			else{
				RM.launchGear.Shake();
				RM.os1RumbleManager.Rumble_CatapultFail();
				return false;
			}
		}
		else{
			Debug.LogWarning("Tried to launch without launch ability");
		}
		return false;
	}

	public GameObject GetTopObject(){
		if(contents.Count - 1 >= 0){
			return contents[contents.Count - 1];
		}
		return null;
	}

	void LaunchObject(GameObject obj)
	{
		// Stops any running iTween with this name before the object is teleported out.
		iTween.StopByName("holemove");

		//Reset velocity and angular velocity
		obj.GetComponent<Rigidbody>().velocity = Vector3.zero;

		Vector3 dir = obj.transform.localRotation.eulerAngles;
		dir = Vector3.zero;

		//set kinematic true for now
		//All our objects are currently kinematic, particles on top of each other cause havok
		obj.GetComponent<Rigidbody>().isKinematic = true;

		Vector3 pos = transform.position;
		pos += transform.up * 3;
		// The launch point is three units along the hole's local up axis.
		obj.transform.position = pos;

		FallState f = obj.GetComponent<FallState>();
		// The rotation starts from zero. It gets a random yaw on request, and launchVertically
		// sets a 90-degree roll.
		if(f.launchWithRandomRotation){
			dir.y = UnityEngine.Random.rotation.eulerAngles.y;
		}
		if(f.launchVertically){
			dir.z = 90;
			print("launching vertically");
		}
		obj.transform.localEulerAngles = dir;

		obj.GetComponent<Rigidbody>().useGravity = true;

		//Run Particles
		Invoke("LaunchDirtParticles", .01f);
		AudioController.Play("Launch");

		StartCoroutine(LaunchRigidbody(obj.GetComponent<Rigidbody>()));

		Debug.Log("Launched " + obj.name);

		RM.os1RumbleManager.Rumble_Catapult();
	}

	IEnumerator LaunchRigidbody(Rigidbody o){
		// This waits at least one frame, giving the kinematic teleport time to settle before
		// physics takes over.
		yield return new WaitForSeconds(0.001f);
		// Unity's null check is also true for an object destroyed during the wait.
		if (o != null) {
			o.isKinematic = false;
			// This is an instant velocity change of 16 times throwForceMod along the hole's up
			// axis; for example, a modifier of 1.5 gives 24 units per second.
			o.AddForce(transform.up * 16.0f * (o.GetComponent<FallState>().throwForceMod), ForceMode.VelocityChange);
		} else if (o == null) {
			Debug.LogError("Tried launching a null rigidbody");
		}
	}

	/// <summary>
	/// Scratch pair read by TestNoOrder. TestNoOrder only compares whatever pair TestCombination
	/// stored last, so it must be called after these are set.
	/// </summary>
	GameObject obj1;
	GameObject obj2;

	/// <summary>
	/// object1 is the incoming object and object2 is one item already in the pile. Returning null
	/// means the incoming object was used up by a combination.
	/// </summary>
	public GameObject TestCombination(GameObject object1, GameObject object2){
		obj1 = object1;
		obj2 = object2;
		if(obj1 == null || obj2 == null){
			return object1;
		}

		if (TestNoOrder("corn", "fire")) {
			// Corn meeting fire always makes popcorn. The incoming object is dropped either way,
			// and when it was the fire, the corn already in the pile is removed as well.
			StartCoroutine(MakePopcorn(15));

			if(object1.CompareTag("corn")){
				return null;
			}else{
				// object2 here is corn already in the pile; it is removed wherever it sits.
				contents.Remove(object2);
				return null;
			}
		}

		// An incoming frog eats each fly it meets in the pile. The frog itself falls through and
		// is still returned, so it is added normally.
		if(object1.CompareTag("frog") && object2.CompareTag("fly")){
			Eat frogEat = (object1.GetComponent<Eat>());
			frogEat.TryToEat(object2);
			contents.Remove(object2);
		}

		if(object1.CompareTag("fly") && object2.CompareTag("frog")){
			var obj2State = object2.GetComponent<Eat> ();
			obj2State.TryToEat(object1);
			return null;
		}

		// StartCoroutine runs AddBunnies up to its first yield at once, and that sets
		// addedBunnies. Later pile items in the same add therefore cannot start a second sequence.
		if (TestNoOrder("bunny", "bunny") && addedBunnies == false) {
			var checkBunnies = GameObject.FindObjectOfType<CheckForNumberOfBunnies>();
			if(checkBunnies.GetHasEnoughBunniesToStartSequence())
				StartCoroutine(AddBunnies());
		}

		return object1;
	}

	public bool TestNoOrder(string test1, string test2) {
		return (obj1.CompareTag(test1) && obj2.CompareTag(test2)) || (obj1.CompareTag(test2) && obj2.CompareTag(test1));
	}

	//particles for after an object is launched
	void LaunchDirtParticles()
	{
		if(water){//Run the water
			holeParticles.waterParticles.Play();
			// Clearing water here restores the launch target to the top of the pile, because
			// SetWater(false) sees the old value of water.
			SetWater(false);
		}else{
			holeParticles.dirtParticles.Emit(15);
		}
	}

	public bool GetWater(){
		return water;
	}

	public void SetWater(bool state = true){
		if(state){
			// Side effects run only when water turns on from off, so repeated calls do nothing.
			if(!water){
				// The launch target is set with no object, because with water a launch fires the
				// water blast rather than an object.
				if(RM.levelSettings.deliveryData.permitsLaunch){
					RM.abilitiesManager.SetLaunch(true, null, true);
				}

				RM.water.SetMesh(true);
				RM.water.SetAnimation(true);

				// Water puts out fire, but SetFire does not clear water.
				if(fire){
					SetFire(false);
				}
			}
		}else{//Set water to false
			// When water is switched off, the launch target points back at the top object, or
			// launch is disabled if the pile is empty.
			if(water){//if was water, restore launchnoise
				if(contents.Count - 1 >= 0){
					RM.abilitiesManager.SetLaunch(true, contents[contents.Count - 1], false);
				}else{
					RM.abilitiesManager.SetLaunch(false, null, false);
				}
			}
			RM.water.SetAnimation(false);
		}

		//Update bool
		water = state;
	}

	public void SetFire(bool state = true, bool isTemporary = false){
		fire = state;
		// Switching fire off also clears the temporary flag.
		temporaryFire = isTemporary;
		if(state){
			holeParticles.smokeTrail.SetTrail(true);
			AudioController.Play("Fire");
		}
		else{
			holeParticles.smokeTrail.SetTrail(false);
			AudioController.Stop("Fire");
		}
	}

	IEnumerator LaunchRocket(Rocket r){
		RM.gameUI.SetRaccoonEmotion(OS1GameUI.Emote.Confused);
		AudioController.Play("Tremor");
		RM.cameraManager.Shake();

		// The fire state before the rocket is saved so it can be restored once the rocket leaves.
		bool hadFire = fire;
		bool fireWasTemporary = temporaryFire;

		// If the hole already has fire, keep it; otherwise throw a temporary fire down the hole for this
		if (GetFire()) {
			SetFire(true, temporaryFire);
		} else {
			SetFire(true, true);
		}

		yield return new WaitForSeconds(DELAY_BEFORE_ROCKET_LAUNCH);

		// Fire stays on only if it was burning before and was not itself temporary. For example, a
		// hole with no fire ends up with none after the two-second wait.
		SetFire(hadFire && !fireWasTemporary, false);

		var newRocket = Utils.CreateObjectFromResources("Props/Rocket", "Rocket", null);
		newRocket.transform.position = RM.holePos;
		// When the spawned projectile explodes, the collected Rocket is told through HoleExplode;
		// that collected rocket itself stays in the pile.
		newRocket.GetComponent<RocketProjectile>().onExplode += () => {
			r.HoleExplode();
		};
	}

	public bool GetFire(){
		return fire;
	}

	void PlayChickenEat(){
		holeParticles.dirtParticles.Play();
		holeParticles.featherParticles.Play();
		RM.holeShake.Shake();
		AudioController.Play("Fox Hole");
		AudioController.Play("Chicken");

		AudioController.Play("Bite", 1, 0.1f, 0);

		// Besides the chicken sound and particle effects, this turns off dragMode on the shared
		// raycast.
		RM.raycast.dragMode = false;
	}

	/// <summary>
	/// Set by AddBunnies when it starts; nothing here sets it back, so the bunny sequence runs at
	/// most once per component.
	/// </summary>
	bool addedBunnies = false;
	/// <summary>
	/// True only during the final shoot-out in AddBunnies, where it makes AddToHole hide incoming
	/// objects instead of stacking them.
	/// </summary>
	bool inLaunchSequence = false;

	public void SetMusic(bool state, GameObject t = null) {
		if(RM.holeMusic != null)
		{
			RM.holeMusic.SetActivated(state, t);
		}else{
			Debug.LogWarning("no hole music in this scene");
		}
	}

	/// <summary>
	/// Undoes an object's hole growth and drops it from the pile without launching it. The win
	/// count, the launch target and the FallState are left alone. The scale change happens even if
	/// g is not in the list.
	/// </summary>
	public void RemoveDirectlyFromContents(GameObject g){
		//reduce scale if it was increased on add
		var g_fallState = g.GetComponent<FallState>();
		var p_scaleModifier = g_fallState.scaleModifier;

		if(!g_fallState.dontScaleHole){
			if (g.CompareTag ("shrink")) {
				RM.holeScale.ChangeScale(HoleScale.ScaleAction.up, p_scaleModifier);
			} else {
				RM.holeScale.ChangeScale(HoleScale.ScaleAction.down, p_scaleModifier);
			}
		}

		Debug.Log("Contents removing " + g.name);
		contents.Remove(g);
	}

	/// <summary>
	/// Only the ingredients' list entries are removed, and their hole growth stays. The combination
	/// then goes through the full AddToHole path, including combination tests against the rest of
	/// the pile.
	/// </summary>
	public void Combine(List<GameObject> objects, GameObject combination){
		foreach(GameObject g in objects){
			if(contents.Contains(g)){
				Debug.Log ("Found " + g.name + " in hole contents. Removing");
				contents.Remove(g);
			} else {
				Debug.LogError("Did not find " + g.name + " in hole contents!");
			}
		}

		AddToHole(combination);
		Debug.Log("Added combination hole: " + combination.name);
	}

	IEnumerator AddBunny(GameObject g){
		// Random.Range with int arguments excludes the maximum, so Range(0, 1) is always 0 and the
		// wait is 0.5 seconds.
		yield return new WaitForSeconds(0.5f + UnityEngine.Random.Range(0, 1));

		//Tag it!
		g.tag = "bunny";

		//Add
		AddToHole (g);

		//Play effect
		if(!holeParticles.heartParticles.isPlaying)
			holeParticles.heartParticles.Play();
	}

	/// <summary>
	/// Plays one round per bunny set and waits for outside code to advance the set between rounds.
	/// After the last set, it launches the accumulated objects back out of the hole.
	/// </summary>
	IEnumerator AddBunnies(){
		float heartDelay = 0.35f;
		float bunnyDelay = 1f;
		float afterBunnyDelay = 2f;
		float afterBunnySetDelay = 1.1f;
		Vector2 bunnyCreateDelay = new Vector2(.7f, .8f);
		BunniesManager _bunniesManager =  GameObject.FindObjectOfType<BunniesManager>();

		CheckForNumberOfBunnies buns = GameObject.FindObjectOfType<CheckForNumberOfBunnies>();

		addedBunnies = true;

		//Force disallow launch in HQ
		if (((
			buns.behavior == CheckForNumberOfBunnies.LevelBehavior.HQ)) &&
			RM.abilitiesManager != null) {
			RM.abilitiesManager.SetLaunch (false, null, false);
			RM.abilitiesManager.SetLaunchForceLocked (true);
		}

		yield return new WaitForSeconds(heartDelay);

		RM.cameraManager.Shake();
		AudioController.Play("Tremor");

		while(true){//sequence loop

			int numBunniesAdded = 0;
			int currentBunnySetIndex = buns.GetCurrentBunnySetIndex();
			Debug.Log("Current bunny Set: " + currentBunnySetIndex);
			_bunniesManager.OnPlayOrgyCutscene(4f);
			RM.musicManager.PauseMusic();

			yield return new WaitForSeconds(bunnyDelay);

			// The set index is normalised to a value from 0 to 1. For example, with three sets,
			// set 1 gives t = 0.5, so shake strength 2.3, interval 0.085 and volume 0.6.
			float currentT = currentBunnySetIndex / Mathf.Max(buns.bunnySets.Length - 1f, 1f);
			RM.cameraManager.ShakeSequenceStart(Mathf.Lerp(0.6f, 4, currentT),  Mathf.Lerp(0.1f, 0.07f, currentT), 2.5f);
			AudioController.Play("sfx_earthquake_loop", Mathf.Lerp(0.2f, 1, currentT), 0,0);
						
			// Each set runs twice its kidBunnyYield steps, and only steps numbered above
			// kidBunnyYield add a real bunny. For example, a yield of 5 gives ten steps: steps 6
			// to 9 add four bunnies, and the other six only stretch the hole.
			while(numBunniesAdded < buns.GetCurrentBunnySet().kidBunnyYield * 2){//inner loop

				// The music layers build up with the set index: the first loop plays from set 0,
				// the second from set 1, and the shaker from set 2, with heart emission raised to
				// match.
				if (buns.GetCurrentBunnySetIndex() >= 0) {
					if (!AudioController.IsPlaying ("UkeLoop_Uke2")) {
						AudioController.Play ("UkeLoop_Uke2");
					}
				}

				if (buns.GetCurrentBunnySetIndex() >= 1) {
					if (!AudioController.IsPlaying ("UkeLoop_Uke1")) {
						AudioController.Play ("UkeLoop_Uke1");
					}
					holeParticles.heartParticles.SetEmissionRate (2);
				}

				if (buns.GetCurrentBunnySetIndex() >= 2) {
					if (!AudioController.IsPlaying ("UkeLoop_Shaker")) {
						AudioController.Play ("UkeLoop_Shaker", 0.5f, 0, 0);
					}
					holeParticles.heartParticles.SetEmissionRate (4);
				}

				RM.cameraManager.Shake();
				holeParticles.heartEmitParticles.Emit(1);

				if(numBunniesAdded > buns.GetCurrentBunnySet().kidBunnyYield){
					Debug.Log("Created Bunny");
					GameObject g = buns.kidBunnies[numBunnies];
					g.SetActive(true);
					// The bunny is activated far off-screen and passed straight to AddToHole,
					// which stacks it normally because inLaunchSequence is still false.
					g.transform.position = new Vector3(-999, -999, -999);
					g.GetComponent<Rigidbody>().AddForce(0, -10, 0);
					numBunnies++;

					AddToHole(g);
				}else{
					//not actual add, only stretch the hole
					RM.holeScale.ChangeScale(HoleScale.ScaleAction.up, buns.kidBunnies[0].GetComponent<FallState>().scaleModifier);
					AudioController.Play("Hole Stretch");
				}

				AudioController.Play("Bunny Create");

				numBunniesAdded++;

				// Progress is measured against the last set's doubled yield, not the current
				// set's.
				float t = (float)numBunniesAdded / (float)(buns.bunnySets[buns.bunnySets.Length - 1].kidBunnyYield * 2);

				yield return new WaitForSeconds(bunnyCreateDelay.Random() * TorvaBexEasing.EaseOutExpo(1, 0.2f, t));
			}//end inner loop

			yield return new WaitForSeconds(afterBunnySetDelay);

			_bunniesManager.OnOrgySequenceComplete();

			RM.cameraManager.ShakeSequenceEnd(3);
			AudioController.Stop("sfx_earthquake_loop");

			holeParticles.heartParticles.Play();
			AudioController.Stop ("UkeLoop_Uke1");
			AudioController.Stop ("UkeLoop_Uke2");
			AudioController.Stop ("UkeLoop_Shaker");

			//if detected last bunny set, exit the outer loop
			if (buns.GetCurrentBunnySetIndex() + 1 >= buns.bunnySets.Length) {
				Debug.Log ("Broke!");
				break;
			} else {
				yield return null;
			}

			RM.musicManager.UnpauseMusic();

			//wait until the next bunny set is ready
			while (buns.GetCurrentBunnySetIndex() == currentBunnySetIndex) {
				yield return null;
			}

			holeParticles.heartParticles.Stop();

			Debug.Log("Finished loop with this bunny set");
		}//end outer loop

		holeParticles.heartParticles.Stop();

		AudioController.StopAll ();

		if (buns.behavior == CheckForNumberOfBunnies.LevelBehavior.HQ) {
			// Lock the player inside the hole mode to see this cutscene
			RM.holeMovement.DisableMovement(true);
			OS1SceneEventDatabase.Invoke("BUNNIES_CUTSCENE");
			buns.SetWaitForCutscene(true);
		}

		// Wait
		while(buns.GetWaitForCutscene() == true){
			yield return null;
		}

		// Finish the complete cutscene, unlock the hole
		RM.holeMovement.DisableMovement(false);

		yield return new WaitForSeconds(afterBunnyDelay);

		RM.cameraManager.ShakeSequenceStart(new Vector2(9, 12), 0.08f, 0.5f);
		var mus = AudioController.Play("UkeLoopComplete");
		AudioController.Play("sfx_earthquake_loop");
		float numToShoot = 0;

		// One shot is counted for every kidBunnyYield across all sets. Remove pops whatever is on
		// top, so these shots are not limited to bunnies.
		for(int i = 0; i < buns.bunnySets.Length; i++){
			numToShoot += buns.bunnySets[i].kidBunnyYield;
		}

		inLaunchSequence = true;
		while(numToShoot > 0){
			// Only successful pops count, so the loop ends only after numToShoot real launches.
			// Failed attempts, such as an empty pile or water, just wait and retry.
			if(Remove(true, true)){
				numToShoot--;
			}
			float delay = 0.15f;
			// In normal levels there is a one-second pause before the final shot.
			if(numToShoot == 1 && buns.behavior == CheckForNumberOfBunnies.LevelBehavior.Normal){
				delay = 1;
			}else if(numToShoot == 0){
				Debug.Log("Epic");
			}

			yield return new WaitForSeconds(delay);
		}

		if(buns.behavior == CheckForNumberOfBunnies.LevelBehavior.Normal){
			_bunniesManager.StartEarthquake();
			RM.cameraManager.ShakeSequenceEnd(8);
		}else if(buns.behavior == CheckForNumberOfBunnies.LevelBehavior.HQ){
			RM.cameraManager.ShakeSequenceEnd(0.5f);
			OS1SceneEventDatabase.Invoke("BUNNIES_COMPLETE");
		}

		inLaunchSequence = false;

		AudioController.Stop("sfx_earthquake_loop");

		//Stop all and end cutscene!
		buns.OnCompleteEvent();
	}

	const float DELAY_BEFORE_ROCKET_LAUNCH = 2f;

	IEnumerator MakePopcorn(int n){
		AudioController.Play("Tremor");
		RM.cameraManager.Shake();

        // Popcorn leaves a permanent fire, unlike the temporary fire of a rocket launch.
        SetFire(true, false);

        print("made a popcorn");

        // Pop the tent head free
        TentHead tentHead = FindObjectOfType<TentHead>();
        if (tentHead != null) {
            tentHead.outside = false;
            tentHead.ReleaseCrows();
        }

        yield return new WaitForSeconds(TIME_BEFORE_POPCORN_LAUNCH);
		RM.gameUI.SetRaccoonEmotion(OS1GameUI.Emote.Scared);

		for(int i = 0; i < n; i++)
		{

			var newPopcorn = Utils.CreateObjectFromResources ("Props/Popcorn", "Popcorn", null);
			AudioController.Play ("Pop");
			// Each popcorn goes through the same teleport-and-push launch as a popped object, but
			// it never enters the pile.
			LaunchObject(newPopcorn);
			RM.cameraManager.Shake();
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.5f));
		}
	}

    const float TIME_BEFORE_POPCORN_LAUNCH = 2.6f;

	public bool Contains(GameObject g){
		return contents.Contains(g);
	}
}
