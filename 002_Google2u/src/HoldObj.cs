/*
 * Picks up an object with a liked tag on collision and carries it at holdPos each frame, making it
 * kinematic and disabling its collider. It drops the object, restoring its physics, once this
 * object falls below -0.5.
 */
using UnityEngine;

public class HoldObj : MonoBehaviour {

    public string[] likesTags;

    public Transform heldObj;
    public Transform holdPos;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        if (heldObj != null)
        {
            HoldObject();

            if(transform.position.y < -0.5f)
            {
                // Dropping undoes what HoldObject does, apart from the tag.
                heldObj.GetComponent<Rigidbody>().isKinematic = false;
                heldObj.GetComponent<Collider>().enabled = true;
                heldObj.GetComponent<Rigidbody>().WakeUp();

                heldObj = null;
            }
        }
	}

    void OnCollisionEnter(Collision col)
    {
        if (transform.position.y > -0.5f)
        {
            for (int i = 0; i < likesTags.Length; i++)
            {
                // Only one object is held; later matches are ignored while heldObj is set, and a
                // pickup clears the AI's chase goal.
                if (col.collider.CompareTag(likesTags[i]) && heldObj == null)
                {
                    heldObj = col.collider.transform;
                    GetComponent<AIBehavior>().SetChaseGoal(null);
                }
            }
        }
    }

    void HoldObject()
    {
        heldObj.GetComponent<Rigidbody>().isKinematic = true;
        
        heldObj.GetComponent<Collider>().enabled = false;
        
        heldObj.position = holdPos.position;
        heldObj.rotation = holdPos.rotation;
        
        // Untagging stops tag searches from finding the held object, and the tag is not restored
        // on drop.
        heldObj.tag = "Untagged";
    }
}
