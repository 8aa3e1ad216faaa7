/*
 * Attaches this object to the hole and drives a detached flag that faces the direction of travel
 * and bounces faster as it moves.
 */
using UnityEngine;

public class HoleBump : MonoBehaviour {

    public Transform flag;
    public float baseY = 0f;

    private Vector3 lastPos;

    public float amplitudeY = 5f;
    private float omegaY = 5f;
    public float speed;
    private float index;

    // Use this for initialization
    void Start () {
        transform.parent = RM.hole;
        transform.localScale = Vector3.one * 0.8f;
        transform.localPosition = Vector3.zero + new Vector3(0, 0.38f, 0);
        // With no parent, the flag's localPosition below is a world position.
        flag.parent = null;
    }
	
	// Update is called once per frame
	void Update () {

        UpdateFlag();

    }

    void UpdateFlag()
    {
        float vel = Mathf.Clamp01(Vector3.Distance(transform.position, lastPos));

        float yaw = Vector3.Angle(flag.forward, transform.position - lastPos) - 90f;

        flag.rotation = Quaternion.Euler(new Vector3(0, yaw, 0));

        // Movement since the last frame, capped at 1, sets how fast the bounce phase advances.
        index += Mathf.Lerp(0f, speed, Utils.ScaleFloatToRange(vel, 0.38f, 1f)) * Time.deltaTime;

        // Abs keeps the bounce at or above baseY.
        float _y = Mathf.Abs(amplitudeY * Mathf.Sin(omegaY * index));

        flag.transform.localPosition = new Vector3(transform.position.x,
                baseY + _y, transform.position.z);

        lastPos = RM.holePos;
    }
}
