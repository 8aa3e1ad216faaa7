using UnityEngine;

public class Donette : MonoBehaviour {

	public Transform mesh;
	public WheelCollider wheel;
	private float rot;

	// Use this for initialization
	void Start () {
        if (!AudioController.IsPlaying("Voice Donut"))
            AudioController.Play("Voice Donut");
    }
	
	// Update is called once per frame
	void Update () {
        // rpm times 360 over 60 gives degrees per second; 60 rpm turns 360 degrees per second,
        // wrapped to 0–360.
        rot = Mathf.Repeat(rot + Time.deltaTime * wheel.rpm * 360f / 60f, 360f);
        
        // The fixed 90 degree yaw lines the mesh up with the wheel; it spins about its local z.
        mesh.localRotation = Quaternion.Euler(0, 90f, rot);
    }
}
