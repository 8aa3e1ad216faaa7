/*
 * Button action that pushes a rigidbody. When Do runs, it applies an optional force and an
 * optional torque, each in world or local space. Selecting the object draws both as gizmo rays.
 */
using UnityEngine;

public class ButtonAddPhysics : Button {
	public Rigidbody rigid;
	public Vector3 forceDir;
	public float forceAmt;
	public bool addForce;
	public bool relativeForce;
	public ForceMode forceMode = ForceMode.Impulse;

	public Vector3 torqueDir;
	public float torqueAmt;
	public bool addTorque;
	public bool relativeTorque;
	public bool randomTorqueDir;
	public ForceMode torqueMode = ForceMode.Impulse;
	// Use this for initialization
	void Start () {
		if(addTorque){
			// Angular speed is capped at torqueAmt, so repeated presses can't spin the body faster
			// than that.
			rigid.maxAngularVelocity = torqueAmt;
		}
	}
	public void FindAttachedRigidbody(){
		if (GetComponent<Rigidbody> () != null) {
			rigid = GetComponent<Rigidbody> ();
		}
	}
	public override void Do(){
		if(addForce){
			// The direction is normalized so only forceAmt sets the size; a zero forceDir gives no
			// force.
			Vector3 force = forceDir.normalized * forceAmt;
			if(relativeForce){
				rigid.AddRelativeForce(force, ForceMode.Impulse);
			}else{
				rigid.AddForce(force, ForceMode.Impulse);
			}
		}

		if(addTorque){
			Vector3 torque = torqueDir.normalized * torqueAmt;
			if(randomTorqueDir){
				// Random mode replaces torqueDir with a random unit direction of the same
				// strength.
				torque = UnityEngine.Random.onUnitSphere * torqueAmt;
			}
			if(relativeTorque){
				rigid.AddRelativeTorque(torque, torqueMode);
			}else{
				rigid.AddTorque(torque, torqueMode);
			}
		}
	}

	private void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.grey;
		if(rigid != null){
			Gizmos.DrawWireSphere (rigid.transform.position, 0.05f);
		}
		if(addForce){
			Gizmos.color = Color.red;
			Vector3 force = forceDir.normalized * forceAmt;
			if(relativeForce){
				// Relative vectors are turned into world space so the ray matches the direction
				// actually applied.
				force = rigid.transform.TransformDirection(force);
			}
			Ray r = new Ray(rigid.transform.position, force);
			Gizmos.DrawRay (r);
		}
		if(addTorque){
			Gizmos.color = Color.blue;
			Vector3 torque = torqueDir.normalized * torqueAmt;
			if(relativeTorque){
				torque = rigid.transform.TransformDirection(torque);
			}
			Ray r = new Ray(rigid.transform.position, torque);
			Gizmos.DrawRay (r);
		}
	}
}
