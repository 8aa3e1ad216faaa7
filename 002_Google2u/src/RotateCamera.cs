/*
 * Yaws the object about its local up axis from the Horizontal axis at rotateSpeed degrees per
 * second. While Fire1 is held, it also yaws at full speed whenever the mouse is within 50 pixels
 * of the left or right screen edge.
 */
using UnityEngine;

public class RotateCamera : MonoBehaviour
{

	public float rotateSpeed;
	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
		float speed = Input.GetAxis("Horizontal") * rotateSpeed;

		speed *= Time.deltaTime;
		transform.Rotate(0, speed, 0);

		//rotate camera via screen edge
		if (Input.GetButton("Fire1"))
		{
			if (Input.mousePosition.x < 50)
			{
				float specialSpeed = rotateSpeed * Time.deltaTime;
				transform.Rotate(0, -1 * specialSpeed, 0);
			}
			else if (Input.mousePosition.x > (Screen.width - 50))
			{
				float specialSpeed = rotateSpeed * Time.deltaTime;
				transform.Rotate(0, specialSpeed, 0);
			}
		}
	}
	void Rotate(int dir)
	{
		if (dir == 1)
		{
			transform.Rotate(new Vector3(0, rotateSpeed, 0), Space.World);
		}
		else
		{
			transform.Rotate(new Vector3(0, -1 * rotateSpeed, 0), Space.World);
		}
	}


}
