/*
 * Scrolls three background layers upward together, and snaps all of them back to their start
 * heights once the middle layer passes the back layer's starting height.
 */
using UnityEngine;

public class ScrollingBG : MonoBehaviour {
	public Transform front;
	public Transform middle;
	public Transform back;
	public float speed;

	private float middlePos;
	private float frontPos;
	private float backPos;

	// Use this for initialization
	void Start () {
		frontPos = front.position.y;
		backPos = back.position.y;
		middlePos = middle.position.y;
	}
	
	// Update is called once per frame
	void Update () {
		// speed is a distance per frame, not per second, so the scroll rate follows the frame
		// rate.
		front.Translate (0, speed, 0, Space.World);
		middle.Translate(0, speed, 0, Space.World);
		back.Translate (0, speed, 0, Space.World);
		if (middle.position.y > backPos) {
			Vector3 pos = middle.position;
			pos.y = middlePos;
			middle.position = pos;

			Vector3 pos2 = back.position;
			pos2.y = backPos;
			back.position = pos2;

			Vector3 pos3 = front.position;
			pos3.y = frontPos;
			front.position = pos3;
		}

	}
}
