/*
 * Moves the object along x at a constant speed each frame and snaps it back to its scene x
 * position once it passes a set limit, giving a looping scroll.
 */
using UnityEngine;

public class BackgroundScrollingObject : MonoBehaviour
{

    private float startPosition;

    public float resetOnXValue;
    public float scrollSpeed;
    public float startOffset;

    private void Awake()
    {
        Vector3 position = transform.position;
        startPosition = position.x;

        // The offset shifts only the first position; each reset returns to the unshifted x stored
        // above.
        position.x += startOffset;
        transform.position = position;
    }

    void Update()
    {
        Vector3 position = transform.position;
        position.x += scrollSpeed * Time.deltaTime;

        if (position.x > resetOnXValue)
        {
            position.x = startPosition;
        }
        transform.position = position;
    }
}
