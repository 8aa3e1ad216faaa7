/*
 * Consumes colliding objects whose tag is in likesTags, and TryToEat can also be called directly.
 * Each match counts down two counters: one fires onEatCompleteEvent and the other adds extraMass.
 * The eaten object goes to AIBehavior.OnEat, and it is destroyed unless
 * RespawnableObject.CheckRespawnable returns true. Any FrogBehavior is notified, sounds play, and
 * the eater can grow. The loop does not break, so a tag listed twice handles the same object
 * twice.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Eat : MonoBehaviour {
    public string[] likesTags;
    public float massAddAmount = 0.35f;

    public bool scaleUpOnEat;
    public float scaleAmount;
    public string eatSound = string.Empty;
    public bool moveCameraOnEat;
    public int moveCameraOnEatNumber;

    public int addExtraMassOnEatNumber = 999999;
    public float extraMass = 1.0f;

    public UnityEngine.Events.UnityEvent onEatCompleteEvent;

    // Use this for initialization
    void Start () {
		
	}
	
	private void OnCollisionEnter(Collision collision)
	{
        TryToEat(collision.gameObject);
    }

    public void TryToEat(GameObject other)
    {
        for (var i = 0; i < likesTags.GetLength(0); i++)
        {
            if (other.CompareTag(likesTags[i]))
            {
                if(moveCameraOnEat)
                {
                    // The event fires once, when the count reaches zero or below: starting from 3,
                    // it fires on the third eat, then moveCameraOnEat goes false.
                    moveCameraOnEatNumber--;
                    if(moveCameraOnEatNumber <= 0){
                        moveCameraOnEat = false;
                        onEatCompleteEvent.SafeInvoke();
                    }
                }

                // Equality means the extra mass is added exactly once: a value of 2 adds it on the
                // second eat, while the default 999999 is reached only after that many eats.
                addExtraMassOnEatNumber--;
                if (addExtraMassOnEatNumber == 0)
                {
                    GetComponent<Rigidbody>().mass += extraMass;
                    Debug.Log("Add extra mass");
                }

                OnDestroyOther(other);
                FrogBehavior frog = GetComponent<FrogBehavior>();
                if(frog)
                {
                    frog.OnEat();

                }

                if(eatSound != string.Empty)
                {
                    AudioController.Play(eatSound);
                }

                AudioController.Play("Pop");
                if (scaleUpOnEat)
                {
                    ScaleUp();
                }

            }
        }
    }

    void ScaleUp()
    {
        // iTween adds scaleAmount to each axis over 0.5 s with elastic easing, and each eat adds
        // massAddAmount to the rigidbody.
        iTween.ScaleAdd(gameObject, iTween.Hash("amount", new Vector3(scaleAmount, scaleAmount, scaleAmount), "easetype", iTween.EaseType.easeOutElastic, "time", .5f));
        GetComponent<Rigidbody>().mass += massAddAmount;
    }

    void OnDestroyOther(GameObject g)
    {
        AIBehavior ai = gameObject.GetComponent<AIBehavior>();
        if (ai != null)
        {
            ai.OnEat(g);
        }
        else
        {            
            Debug.LogWarning("No AI on " +gameObject.name);
        }

        // Unity's Destroy takes effect at the end of the frame, so the FrogBehavior call and
        // sounds that follow still run in this frame.
        if (!RespawnableObject.CheckRespawnable(g))
            Destroy(g);
    }

    IEnumerator Destroy(GameObject o, float delay)
    {
        yield return new WaitForSeconds(delay);
        Destroy(o);
    }

}
