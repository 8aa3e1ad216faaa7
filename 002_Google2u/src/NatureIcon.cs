/*
 * Holds an icon at its starting world rotation and keeps its material's render queue at 9000.
 */
using UnityEngine;

public class NatureIcon : MonoBehaviour {

    Quaternion originalRotation;

	// Use this for initialization
	void Start () {
        originalRotation = transform.rotation;
        // The queue is set after 0.1 s and again in every LateUpdate; Renderer.material works on
        // this renderer's own material instance.
        Invoke("SetRenderQueue", 0.1f);
    }

    void LateUpdate()
    {
        transform.rotation = originalRotation;
        GetComponent<Renderer>().material.renderQueue = 9000;
    }

    void SetRenderQueue()
    {
        GetComponent<Renderer>().material.renderQueue = 9000;
    }
}
