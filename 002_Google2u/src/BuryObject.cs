/*
 * Lets a creature carry one liked object and then either drop it near the hole or bury it under a
 * mound. When it collides with a non-kinematic rigidbody whose tag is in likesTags, it grabs the
 * object, switches off the object's physics and collider, and sends its AIBehavior to chase
 * RM.hole. While it holds the object, Update keeps the object pinned to holdPos. If dropsInstead
 * is set, Update drops the object once it is within holeDropDist of RM.holePos; otherwise it
 * buries the object once the creature is grounded. A drop also starts JumpForObject's cooldown,
 * and JumpForObject checks IsHoldingObject so it does not jump while carrying.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BuryObject : MonoBehaviour
{
    /// <summary>
    /// Tags of objects that can be picked up; checked in array order on each collision.
    /// </summary>
    public string[] likesTags;

    public Transform heldObj;
    /// <summary>
    /// Tag the held object had before HoldObj cleared it; Drop puts it back.
    /// </summary>
    private string heldObjTag;
    public Transform holdPos;
    public Transform mound;
    private AIBehavior ai;

    public float holeDropDist = 1.0f;
    public float pickupResetTime = 2;

    public bool dropsInstead;

    private JumpForObject jumpScript;
    private bool canPickup = true;
    /// <summary>
    /// AIBehavior's likesTag captured at Start, restored once carrying or the pickup cooldown ends.
    /// </summary>
    private string defaultLikesTag;

    // Use this for initialization
    void Start()
    {
        ai = GetComponent<AIBehavior>();
        jumpScript = GetComponent<JumpForObject>();
        defaultLikesTag = ai.likesTag;

    }

    public bool IsHoldingObject()
    {
        return heldObj != null;
    }

    // Update is called once per frame
    void Update()
    {
        if (heldObj != null)
        {
            HoldObj();

            if (dropsInstead)
            {
                // Drop clears heldObj before its first yield, so this branch starts Drop only once
                // per carried object.
                float dist = Vector3.Distance(heldObj.position, RM.holePos);
                if (dist < holeDropDist)
                {
                    StartCoroutine(Drop());
                }               
            }
            else if(Behaviors.IsGrounded(transform))
            {
                // Runs every grounded frame and schedules a delayed DropMound each time; only the
                // first to run finds heldObj set, and the later ones do nothing.
                Bury();
            }
        }
    }

    void OnCollisionEnter(Collision col)
    {
        if (heldObj == null && canPickup)
        {
            foreach(string tag in likesTags)
            {
                // The Rigidbody must not already be kinematic, which rules out objects this or
                // another carrier is already holding.
                if (col.collider.CompareTag(tag) && heldObj == null && !col.collider.GetComponent<Rigidbody>().isKinematic)
                {
                    heldObj = col.collider.transform;
                    heldObj.GetComponent<Rigidbody>().isKinematic = true;
                    heldObj.GetComponent<Collider>().enabled = false;
                    // While carrying, the AI is pointed at the hole; Drop and DropMound give it
                    // back a normal likesTag.
                    ai.likesTag = "hole";
                    ai.SetChaseGoal(RM.hole);
                    ai.currentState = State.Chase;

                    AudioController.Play("Click");
                }
            }


            }
    }

    void Bury()
    {
        Invoke("DropMound", 1.0f);


    }

    IEnumerator Drop()
    {
        canPickup = false;

        heldObj.GetComponent<Rigidbody>().isKinematic = false;
        heldObj.GetComponent<Collider>().enabled = true;
        heldObj.tag = heldObjTag;
        heldObjTag = string.Empty;
        heldObj = null;

        ai.SetChaseGoal(null);
        ai.currentState = State.Wander;
        // During the pickup cooldown the AI likes nothing; defaultLikesTag returns after
        // pickupResetTime seconds.
        ai.likesTag = string.Empty;

        if (jumpScript)
        {
            StartCoroutine(jumpScript.CooldownJump());
        }

        AudioController.Play("Pop");

        yield return new WaitForSeconds(pickupResetTime);
        canPickup = true;
        ai.likesTag = defaultLikesTag;
    }

    void DropMound()
    {
        if (heldObj != null)
        {
            heldObj.GetComponent<Rigidbody>().isKinematic = false;
            heldObj.GetComponent<Collider>().enabled = true;
            // The object is parked far from play rather than destroyed, and the new mound keeps a
            // reference to it in FallState.holdsObjectInside.
            heldObj.position = new Vector3(999, -999, 999);
            GameObject newMound = (GameObject)Instantiate(mound.gameObject, transform.position, Quaternion.identity);
            newMound.GetComponent<FallState>().holdsObjectInside = heldObj;
            // Translate uses local space by default, so this lifts the creature one unit along its
            // own up axis.
            transform.Translate(Vector3.up * 1);
            heldObj = null;

            ai.SetChaseGoal(null);
            ai.currentState = State.Wander;
            ai.likesTag = defaultLikesTag;
        }
    }

    void HoldObj()
    {

        // After the first frame the object is already "Untagged", so the saved tag is captured
        // once and not overwritten.
        if (!heldObj.CompareTag("Untagged"))
        {
            heldObjTag = heldObj.tag;
            heldObj.tag = "Untagged";
        }
        heldObj.position = holdPos.position;
        heldObj.rotation = holdPos.rotation;

    }

}
