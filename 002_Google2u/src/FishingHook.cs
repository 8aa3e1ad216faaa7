/*
 * Each frame, pins the rope's end point to the target while the target's y is above -1; otherwise
 * pulls it back to the start point.
 */
using UnityEngine;

public class FishingHook : MonoBehaviour
{
    public SimpleRope rope;
    public GameObject target;

    void Update()
    {
        if(target.transform.GetPositionY() > -1)
        {
            rope.endPoint.position = target.transform.position;
        }
        else
        {
            rope.endPoint.position = rope.startPoint.position;
        }
    }
}
