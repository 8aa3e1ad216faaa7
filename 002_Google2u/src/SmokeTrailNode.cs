/*
 * One point of the smoke trail, moved by a three-dimensional spring. Callers either snap it, which
 * sets position, spring state and target together, or give it a goal to spring toward. They then
 * call UpdateNode to step the spring and read the result. Initialize must run before any other
 * call, since the spring is created there.
 */
using UnityEngine;

public class SmokeTrailNode
{
    Vector3 position;
    public SpringVector3 spring;
    const float CLAMP_DISTANCE = 4;
    const float CLAMP_DISTANCE_CAM = 1;

    public SmokeTrailNode()
    {
    }

    public void Initialize()
    {
        spring = new SpringVector3();
    }

    public void DebugUpdateSpring(float angularFrequency, float dampingRatio)
    {
        spring.AngularFrequency = angularFrequency;
        spring.DampingRatio = dampingRatio;
    }

    public void UpdateNode()
    {
        spring.Update();
        position = spring.CurrentPos;
    }

    public Vector3 GetPosition()
    {
        return position;
    }
    public void SetPosition(Vector3 newPos)
    {
        position = newPos;
        spring.CurrentPos = newPos;
        spring.TargetValue = newPos;
    }

    public void SetGoalPosition(Vector3 newGoal)
    {
        float dist = Vector3.Distance(spring.CurrentPos, newGoal);

        // A goal more than 4 units away first drags the current position along the line toward it
        // until it is exactly 4 away. Example: a goal 6 units off moves the current position 2
        // units closer.
        if (dist > CLAMP_DISTANCE)
        {
            Vector3 vel = newGoal - spring.CurrentPos;
            vel = vel.normalized;
            vel *= (dist - CLAMP_DISTANCE);
            spring.CurrentPos += vel;
        }
        spring.TargetValue = newGoal;
    }
}
