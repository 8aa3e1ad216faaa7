using UnityEngine;

public class TestIfInCam : MonoBehaviour
{

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
		// Logs every frame. Renderer and RM.mainCamera must exist.
		if (GetComponent<Renderer>().IsVisibleFrom(RM.mainCamera))
		{
			Debug.Log("Visible");
		}
		else
		{
			Debug.Log("Not visible");
		}
	}
}
