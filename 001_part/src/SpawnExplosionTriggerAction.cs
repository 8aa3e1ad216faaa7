/*
 * On execution, builds a temporary GameObject holding a ForceManager and a single PointForce at
 * SpawnPoint, acting on the configured rigidbodies with no masks. Update then shrinks the force to
 * zero over Duration seconds and destroys the object. Executing again before that finishes
 * replaces the current force object.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Physics Tool Bag/Force Trigger Actions/Spawn Explosion Trigger Action")]
public class SpawnExplosionTriggerAction : TriggerAction {
	
	public Transform SpawnPoint;
	public float Magnitude = 50f;
	public float Duration = 0.2f;
	public float StartDistance = 1f;
	public float EndDistance = 5f;
	
	public Rigidbody[] Rigidbodies;
	public Transform[] RigidbodyTransforms;
	
	
	private bool spawned;
	
	private float spawnTime;
	
	private GameObject triggerForceObject;
	private ForceManager triggerForceManager;
	private PointForce triggerForce;
	
	public void Awake() {
		if(Rigidbodies == null) {
			Rigidbodies = new Rigidbody[0];
		}
	}
	
	public void Update() {
		if(spawned) {
			// tx is the fraction of Duration elapsed, and squaring it makes the fade slow at
			// first. Example: Magnitude 50 and Duration 0.2 give tx 0.5 after 0.1 s, tx*tx 0.25,
			// and a magnitude of -37.5. Mathf.Lerp clamps values past 1 to 0.
			float tx = (Time.time - spawnTime) / Duration;
			triggerForce.Magnitude = -Mathf.Lerp(Magnitude, 0, tx*tx );	
			if(tx >= 1) {
				Destroy(triggerForceObject);
				spawned = false;
			}
		}
	}
	
	public override void ExecuteAction(float amount = 1) {
		if(spawned) {
			Destroy(triggerForceObject);
		}
		triggerForceObject = new GameObject();
		triggerForceManager = triggerForceObject.AddComponent<ForceManager>();
		triggerForce = triggerForceObject.AddComponent<PointForce>();
		triggerForce.transform.position = SpawnPoint.position;
		
		triggerForceManager.ForceGenerators = new ForceGenerator[1];
		triggerForceManager.ForceGenerators[0] = triggerForce;
		triggerForceManager.ForceGeneratorTransforms = new Transform[1];
		triggerForceManager.ForceGeneratorTransforms[0] = triggerForceObject.transform;
		triggerForceManager.Rigidbodies = Rigidbodies;
		triggerForceManager.RigidbodyTransforms = RigidbodyTransforms;
		triggerForceManager.ForceMasks= new ForceMask[0];
		triggerForceManager.ForceMaskTransforms = new Transform[0];
		
		triggerForce.FalloffMode = FalloffModes.MinMax;
		triggerForce.FalloffMin = StartDistance;
		triggerForce.FalloffMax = EndDistance;
		// The force starts at full strength, stored negated in the same way Update sets it.
		triggerForce.Magnitude = -Magnitude;
		spawnTime = Time.time;
		spawned = true;
	}
}
