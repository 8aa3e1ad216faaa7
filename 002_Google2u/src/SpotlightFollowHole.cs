/*
 * Each frame this drives a spring toward the hole's position, keeps the object's starting height,
 * and places the object at the spring position plus a fixed offset.
 */
using UnityEngine;

public class SpotlightFollowHole : MonoBehaviour
{
    private Vector3 _startpos;
    public SpringVector3 movementSpring;
    public Vector3 offset;

    private void Start()
    {
        _startpos = transform.position;
    }

    private void Update()
    {
        movementSpring.TargetValue = RM.holePos;
        movementSpring.TargetValue.y = _startpos.y;
        movementSpring.Update();

        transform.position = movementSpring.CurrentPos + offset;
    }
}
