/*
 * Destroys the assigned hinge joint, with an optional sound, the first time the chosen transform
 * enters this trigger; later entries are ignored.
 */
using UnityEngine;

public class KillJointTrigger : MonoBehaviour
{
	public HingeJoint jointToKill;
	public Transform objToTrigger;
	public string killSound;
	bool _hasPlayedOnce = false;
	private void OnTriggerEnter(Collider other)
	{
		if(!_hasPlayedOnce && other.transform == objToTrigger)
		{
			KillJoint();
		}
	}

	void KillJoint()
	{
		if(killSound != string.Empty)
		{
			AudioController.Play(killSound);
		}
		Destroy(jointToKill);
		_hasPlayedOnce = true;
	}
}
