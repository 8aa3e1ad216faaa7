/*
 * Keeps a Rigidbody floating near a target height. Each physics step it applies a damped spring
 * force toward that height plus a fraction of the object's weight, and a sine wobble moves the
 * target up and down. Objects on Globals.deadLayer use objectFollowHeight instead, and they are
 * also pushed across the ground toward followObject. When followHole is set, Start sets
 * followObject to the PlayerHole object.
 */
using UnityEngine;

public class Hover : MonoBehaviour
{
	#region Variables
	public float spring = 100;
    public float damp = 10;
    public float hoverHeight;
    public float objectFollowHeight;
    public float followForce;
    public Transform followObject;

    public float heightWobble = 3;
    public float wobbleSpeed = 1;

    public bool followHole;
    private Transform playerHole;
	#endregion

	#region Methods

	// Use this for initialization
	void Start()
	{
        if(followHole)
        {
            followObject = GameObject.Find("PlayerHole").transform;
        }
	}

	private void FixedUpdate()
    {
		HoverUpdate();
		if (this.gameObject.layer == Globals.deadLayer)
		{
			FollowObject();
		}
	}

    private void FollowObject()
    {
        float xDist = followObject.position.x - transform.position.x;
        float zDist = followObject.position.z - transform.position.z;

        // The push grows linearly with the XZ gap, and height is ignored.
        GetComponent<Rigidbody>().AddForce(new Vector3(xDist, 0, zDist) * followForce);
    }

    private void HoverUpdate()
    {
        float hover = hoverHeight;
        if (this.gameObject.layer == Globals.deadLayer)
        {
            hover = objectFollowHeight;
        }
        
        float hoverWobble = Mathf.Sin(Time.time * wobbleSpeed);
        hover += hoverWobble * heightWobble;

        // The force is 0.2 times the object's weight along gravity, added alongside the spring
        // term.
        Vector3 mvt = GetComponent<Rigidbody>().mass * Physics.gravity * 0.2f;

        float wantedForce = hover - transform.position.y;
        // Example: a target of 2 and a y of 1.5 with spring 100 gives 50 upward, before damping
        // subtracts vertical velocity times damp.
        float strength = wantedForce * spring;
        strength -= GetComponent<Rigidbody>().GetPointVelocity(transform.position).y * damp;

        GetComponent<Rigidbody>().AddForceAtPosition(mvt + (strength * Vector3.up), transform.position);
    }
	#endregion
}
