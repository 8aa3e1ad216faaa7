/*
 * Gives the object a honey ball child and makes it stick to falling objects it touches. A
 * collision with an object that has FallState and is heavier or also Sticky adds one FixedJoint to
 * that body and switches off the Wander and Chase scripts, so the object is carried along instead
 * of moving by itself.
 */
using UnityEngine;

public class Sticky : MonoBehaviour
{
    public GameObject honeyBallPrefab;
    GameObject honeyBall;

    // Use this for initialization
    void Start()
    {
        if (honeyBallPrefab != null)
        {
            honeyBall = Instantiate(honeyBallPrefab);
        }
        else
        {
            // Without a prefab, a copy is made of an existing "HoneyBall(Clone)" in the scene.
            honeyBall = Instantiate(GameObject.Find("HoneyBall(Clone)"));
        }

        honeyBall.transform.parent = transform;
        honeyBall.transform.localPosition = new Vector3(0, 0, 0);
    }

    void OnCollisionEnter(Collision collisionInfo)
    {
        FallState collideScript = collisionInfo.collider.gameObject.GetComponent("FallState") as FallState;

        if (collideScript != null)
        {
            if (collisionInfo.collider.GetComponent<Rigidbody>().mass > gameObject.GetComponent<Rigidbody>().mass || collisionInfo.collider.gameObject.GetComponent<Sticky>())
            {
                // Only objects above y 0 stick, and the FixedJoint check limits each object to one
                // joint.
                if (transform.position.y > 0f && gameObject.GetComponent<FixedJoint>() == null)
                {
                    FixedJoint joint = transform.gameObject.AddComponent<FixedJoint>();
                    joint.connectedBody = collisionInfo.collider.GetComponent<Rigidbody>();

                    DisableMovementScripts(gameObject);
                }
            }
        }
    }

    void DisableMovementScripts(GameObject g)
    {
        if (g.GetComponent<Wander>())
        {
            g.GetComponent<Wander>().enabled = false;
            // CancelInvoke is needed as well, because repeating invokes keep running on a disabled
            // behaviour.
            g.GetComponent<Wander>().CancelInvoke();
        }
        if (g.GetComponent<Chase>())
        {
            g.GetComponent<Chase>().enabled = false;
            g.GetComponent<Chase>().CancelInvoke();
        }
    }
}
