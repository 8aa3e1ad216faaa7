/*
 * Checks a joint each frame and destroys it, along with the destroyOnBreak objects, once its body
 * strays beyond breakDistance from the connected body or drops below y -0.3.
 */
using UnityEngine;

public class JointHelper : MonoBehaviour {

	public Joint _joint;

	/// <summary>
	/// Infinity by default, so only the height check can trigger a break.
	/// </summary>
	public float breakDistance = Mathf.Infinity;

	public GameObject[] destroyOnBreak;
	

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(_joint != null)
			TestDistance();
	}

	void TestDistance()
	{
		if(Vector3.Distance(_joint.transform.position, _joint.connectedBody.transform.position) > breakDistance || _joint.transform.position.y < -0.3f)
		{
			Break();
		}
	}

	void Break()
	{
		for(int i = 0; i < destroyOnBreak.Length; i++)
			Destroy (destroyOnBreak[i]);

		Destroy (_joint);
	}

	void OnDrawGizmosSelected()
	{
		if(_joint != null)
			Gizmos.DrawWireSphere(_joint.transform.position, breakDistance);
	}
}
