/*
 * In Awake, optionally gives the object a random rotation and a one-time random torque in local
 * space.
 */
using UnityEngine;

public class StartRandomTorque : MonoBehaviour {
	public bool rotation;
	public bool torque;
	public bool useTorqueMin;
	public float torqueVal = 0.01f;
	public float torqueValMin = 0.1f;
	void Awake(){
		if(rotation){
			ApplyRotation();
		}
		if(torque){
			ApplyTorque();
		}
	}

	void ApplyRotation(){
		transform.rotation = Random.rotation;
	}

	void ApplyTorque(){
		Vector3 torque;
		if(useTorqueMin)
		{
			// Each axis gets a magnitude between torqueValMin and torqueVal times
			// Utils.GetRandomSignInt(); otherwise each axis is uniform in ±torqueVal.
			torque.x = Random.Range(torqueValMin, torqueVal) * Utils.GetRandomSignInt();
			torque.y = Random.Range(torqueValMin, torqueVal) * Utils.GetRandomSignInt();
			torque.z = Random.Range(torqueValMin, torqueVal) * Utils.GetRandomSignInt();
		}else
		{
			torque.x = Random.Range(-torqueVal, torqueVal);
			torque.y = Random.Range(-torqueVal, torqueVal);
			torque.z = Random.Range(-torqueVal, torqueVal);
		}
		// Uses the default Force mode and runs only once, so the push lasts a single physics step.
		GetComponent<Rigidbody>().AddRelativeTorque(torque);

	}
}
