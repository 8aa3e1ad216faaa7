/*
 * Bobs an object up and down by dist in local space with an endless sine-eased ping-pong tween,
 * started after an optional random delay.
 */
using UnityEngine;

public class SineUpDown : MonoBehaviour {
    public float dist;
    public float time;
    private Vector2 DELAYRANGE = new Vector2(0,2);

    public bool randomizeDelay;

	void Start () {
        float delay = 0;
        // The delay range is set to one tween length, so time 2 gives a delay between 0 and 2
        // seconds.
        DELAYRANGE = new Vector2(0f, time);
        if (randomizeDelay)
        {
            delay = Random.Range(DELAYRANGE.x, DELAYRANGE.y);
        }
        Invoke("BeginTween", delay);
	}
	
	void BeginTween () {
        iTween.MoveAdd(gameObject, iTween.Hash("y", dist,
                                                "time", time,
                                                "islocal", true,
                                                "easetype", iTween.EaseType.easeInOutSine,
                                                "looptype", iTween.LoopType.pingPong));
	}
}
