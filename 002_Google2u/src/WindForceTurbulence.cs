/*
 * Pushes its rigidbody along dir every frame. The strength multiplier is redrawn between 0.1 and 2
 * after every 0.5 to 0.75 seconds of game time.
 */
using UnityEngine;

public class WindForceTurbulence : MonoBehaviour {
    public Vector3 dir;
    private float timer = 0;
    private float nextTime = 0;
    private float mod = 1.0f;
	
	void Update () {
	    // On the frame the timer expires, it is reset instead of advanced.
	    if (timer >= nextTime)
        {
            UpdateForce();
            SetNextTime();
        }
        else
        {
            timer += 1 * Time.deltaTime;
        }

        GetComponent<Rigidbody>().AddForce(dir * mod);
	}

    void UpdateForce()
    {
        mod = Random.Range(0.1f, 2.0f);
    }

    void SetNextTime()
    {
        nextTime = Random.Range(0.5f, 0.75f);
        timer = 0;
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawRay(transform.position, dir * mod);
    }
}
