/*
 * Spins an object each frame about any chosen set of axes at speed degrees per second, in world or
 * local space, optionally ignoring the time scale. Start can give it a random starting yaw and,
 * after a random delay, start an endless up-and-down bob through iTween.
 */
using UnityEngine;

public class Rotate : MonoBehaviour {

    public float speed;
    public bool axisX;
    public bool axisY = true;
    public bool axisZ;
    public bool negative;
    public bool local;
    public bool useUnscaledTime;

    public bool flyShake = true;
    public bool startRandomRot = true;
    float shakeTime = 1f;
    float shakeHeight = 0.5f;

	void Start () {
		if (startRandomRot)
        {
            transform.Rotate(0f, Random.Range(0, 360), 0f);
        }

        if (flyShake)
        {
            // The random delay, up to shakeTime, staggers the bob so several copies do not move in
            // step.
            Invoke("FlyShake", Random.Range(0f, shakeTime));
        }
	}
	
	void Update () {
        float floatSpeed;
        if (!useUnscaledTime)
        {
            // For example, speed 90 at 60 fps gives 1.5 degrees per enabled axis each frame.
            floatSpeed = 1 * speed * Time.deltaTime;
        }
        else
        {
            // Unscaled time keeps the spin going even when Time.timeScale is 0.
            floatSpeed = 1 * speed * Time.unscaledDeltaTime;
        }

        Vector3 vectorSpeed = new Vector3(0f, 0f, 0f);
        if (axisY)
        {
            vectorSpeed.y = floatSpeed;
        }
        if (axisX)
        {
            vectorSpeed.x = floatSpeed;
        }
        if (axisZ)
        {
            vectorSpeed.z = floatSpeed;
        }
        if (negative)
        {
            // Flips every enabled axis at once, reversing the spin.
            vectorSpeed *= -1;
        }

        Space space = Space.World;
        if (local)
        {
            space = Space.Self;
        }

        transform.Rotate(vectorSpeed.x, vectorSpeed.y, vectorSpeed.z, space);
	}

    void FlyShake()
    {
        iTween.MoveAdd(gameObject, iTween.Hash("y", shakeHeight, "time", shakeTime,
                                               "looptype", "pingpong",
                                               "easetype", iTween.EaseType.easeInOutElastic));
    }
}
