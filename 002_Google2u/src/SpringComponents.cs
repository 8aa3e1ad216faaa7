/*
 * Provides damped-spring motion. SpringFloat and SpringVector3 hold a target, a position and a
 * velocity, and step them through Spring's closed-form damped harmonic solver on each call. Spring
 * also offers simpler per-frame spring steps and can drive a Rigidbody's velocity. SpringJoints
 * uses SpringVector3 to make joints trail their rest positions under a root. Each step uses the
 * frame's delta time, so calling Update twice in one frame advances the spring twice.
 */
using UnityEngine;


[System.Serializable]
public class SpringFloat
{
    [HideInInspector]
    public float TargetValue;
    [HideInInspector]
    public float CurrentValue;
    [HideInInspector]
    public float CurrentVelocity;

    /// <summary>
    /// When true the spring keeps moving while the time scale is zero, because it steps with
    /// unscaled delta time.
    /// </summary>
    public bool useUnscaledTime;

    /// <summary>
    /// Angular frequency sets speed in radians per second. A damping ratio of 1 settles without
    /// overshoot, below 1 overshoots and oscillates, and above 1 settles without overshoot.
    /// </summary>
    public float AngularFrequency = 10;
    public float DampingRatio = 1;

    public SpringFloat()
    {

    }

    public SpringFloat(float angularFreq, float damping)
    {
        AngularFrequency = angularFreq;
        DampingRatio = damping;
    }
    
    public void Update()
    {
        float deltaT = useUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
        // CurrentValue and CurrentVelocity are read and overwritten in place, so the caller only
        // sets TargetValue and calls this each frame.
        Spring.CalcDampedSimpleHarmonicMotion(CurrentValue, CurrentVelocity, TargetValue, deltaT, AngularFrequency, DampingRatio, out CurrentValue, out CurrentVelocity);
    }
}

[System.Serializable]
public class SpringVector3
{
    [HideInInspector]
    public Vector3 TargetValue;
    [HideInInspector]
    public Vector3 CurrentPos;
    [HideInInspector]
    public Vector3 CurrentVelocity;

    public bool useUnscaledTime;

    public float AngularFrequency = 10;
    public float DampingRatio = 1;

    public SpringVector3()
    {

    }

    public SpringVector3(float angularFreq, float damping)
    {
        AngularFrequency = angularFreq;
        DampingRatio = damping;
    }

    public void Update()
    {
        float deltaT = useUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
        // Same as SpringFloat but on all three axes at once, with one frequency and damping shared
        // by every axis.
        Spring.CalcDampedSimpleHarmonicMotion(CurrentPos, CurrentVelocity, TargetValue, deltaT, AngularFrequency, DampingRatio, out CurrentPos, out CurrentVelocity);
    }
}


public class Spring
{
    /// <summary>
    /// Equilibrium point that UpdateSpring pulls the body toward.
    /// </summary>
    public Vector3 springPos;
    public Rigidbody body;
    private Vector3 currentVelocity;
    public float AngularFrequency = 10;
    public float DampingRatio = 1;

    public Spring()
    {

    }

    public void SetVelocity(Vector3 v)
    {
        currentVelocity = v;
    }

    public Vector3 GetVelocity()
    {
        return currentVelocity;
    }

    /// <summary>
    /// Reads the body's position and velocity and solves each axis separately toward springPos. The
    /// new velocity is stored and the computed position is discarded, so the body moves only
    /// through its velocity, and only when applyVelocity is true.
    /// </summary>
    public void UpdateSpring(bool applyVelocity = true)
    {
        Vector3 pos;

        UpdateSpring(body.position, body.velocity, out pos, out currentVelocity);

        if (applyVelocity)
        {
            body.velocity = currentVelocity;
        }
    }

    public void UpdateSpring(Vector3 pos, Vector3 velocity, out Vector3 newPos, out Vector3 newVelocity)
    {
        CalcDampedSimpleHarmonicMotion(pos.x, velocity.x, springPos.x, Time.deltaTime, AngularFrequency, DampingRatio, out newPos.x, out newVelocity.x);
        CalcDampedSimpleHarmonicMotion(pos.y, velocity.y, springPos.y, Time.deltaTime, AngularFrequency, DampingRatio, out newPos.y, out newVelocity.y);
        CalcDampedSimpleHarmonicMotion(pos.z, velocity.z, springPos.z, Time.deltaTime, AngularFrequency, DampingRatio, out newPos.z, out newVelocity.z);
    }

    /*
    dt / timeToReach90Percent = 3.75 //this is how long it takes to reach 90% of the target.
    dt / timeToReach90Percent = 1.0 //this is how long it takes to reach ~CloseEnoughToTarget of the target.
    dt / timeToReach90Percent = 5.0 //this is how long it takes to reach close enough

    Where CloseEnoughToTarget is the value where you feel the motion is finished.

    The reason for this is that when you blend, at the end of each frame you lose a fraction of the delta between the current and desired values. The formula 1.0 * dtRatio means that you will blend dtRatio away from your desired, every frame.  Thus, assuming the values are only going in one direction, dtRatio = 1.0 would mean the tenth frame would put you at ~90%, the 24th frame at 99% etc.
     */
    public static void CalcSpring(float currentPos, float targetPos, float currentVel, float timeToReach90Percent, float dt, out float newPos, out float newVel)
    {
        // For example, dt 0.02 with timeToReach90Percent 0.5 gives omega 0.15. Once omega reaches
        // 1 the value snaps to the target with zero velocity; dt 0.2 with time 0.5 gives 1.5.
        float omega = dt * 3.75f/ timeToReach90Percent;
        if (omega >= 1.0f)
        {
            newPos = targetPos;
            newVel = 0.0f;
            return;
        }

        float error = targetPos - currentPos;
        // The force is the remaining gap minus twice the velocity, so velocity acts as damping.
        // Position moves by the old velocity before the velocity is updated.
        float stiffness = error - 2.0f * currentVel;

        newPos = currentPos + (currentVel * omega);
        newVel = currentVel + (stiffness * omega);
    }

    public static float CalcSpring(float offsetFromTarget, float currentVelocity, float dt, float springFrequency, float damping)
    {
        float omega = springFrequency;

        // Stiffness is the spring pull, −ω² × offset, plus velocity damping, −2ω × velocity. The
        // returned value is currentVelocity plus (stiffness + damping) × dt.
        float stiffness = -omega * omega * offsetFromTarget - 2.0f * omega * currentVelocity;

        var acceleration = currentVelocity + stiffness * dt + damping * dt;

        return acceleration;
    }

    public static float CalcSpring(float offsetFromTarget, float currentVelocity, float dt)
    {
        float dampingFactor = 0;
        // Frequency is a third of the offset but at least 9: offset 30 gives 10, and offset 6
        // gives 9. Damping is zero here.
        float springFrequency = Mathf.Max(Mathf.Abs(offsetFromTarget / 3), 9.0f);

        return CalcSpring(offsetFromTarget, currentVelocity, dt, springFrequency, dampingFactor);
    }

    public static void CalcDampedSimpleHarmonicMotion(float currentPos, float currentVel, float equilibriumPos, float deltaTime, float angularFrequency, float dampingRatio, out float pPos, out float pVel)
    {
        // A near-zero frequency returns the input unchanged, which also keeps the later divisions
        // by zd and decayW away from zero.
        if (angularFrequency < 0.0001f)
        {
            pPos = currentPos;
            pVel = currentVel;
            return;
        }

        // Negative damping is clamped to 0, which gives undamped oscillation in the underdamped
        // branch.
        if (dampingRatio < 0f)
        {
            dampingRatio = 0f;
        }

        float position = currentPos - equilibriumPos;
        float curVel = currentVel;

        // The bands around 1 send ratios near 1 to the critically damped formula. Near 1, zd in
        // the overdamped branch and decayW in the underdamped branch both approach zero, and each
        // is divided by.
        if (dampingRatio > 1.0001f)
        {
            // Overdamped.
            float zb = -angularFrequency * dampingRatio;
            float zd = angularFrequency * Mathf.Sqrt(dampingRatio * dampingRatio - 1.0f);
            float z1 = zb - zd;
            float z2 = zb + zd;
            float decayFrequency1 = Mathf.Exp(z1 * deltaTime);
            float decayFrequency2 = Mathf.Exp(z2 * deltaTime);

            float num1 = (curVel - position * z2) / (-2f * zd);
            float num2 = position - num1;
            // Position is the sum of two decaying exponentials with negative rates z1 and z2; num1
            // and num2 fit them to the starting offset and velocity.
            pPos = equilibriumPos + num1 * decayFrequency1 + num2 * decayFrequency2;
            pVel = num1 * z1 * decayFrequency1 + num2 * z2 * decayFrequency2;
        }
        else if (dampingRatio > 0.9999f)
        {
            // Critically damped.
            float decayFrequency = Mathf.Exp(-angularFrequency * deltaTime);
            float num8 = curVel + angularFrequency * position;
            float num9 = position;
            // Example: frequency 10, dt 0.1, offset 1 and velocity 0 give decay e^−1 ≈ 0.368, num8
            // = 10, new offset 0.736, and velocity 10 × 0.368 − 0.736 × 10 ≈ −3.68.
            float num10 = (num8 * deltaTime + num9) * decayFrequency;

            pPos = equilibriumPos + num10;
            pVel = num8 * decayFrequency - num10 * angularFrequency;
        }
        else
        {
            // Underdamped.
            float decayG = angularFrequency * dampingRatio;
            float decayW = angularFrequency * Mathf.Sqrt(1 - dampingRatio * dampingRatio);
            float decayFrequency = Mathf.Exp(-decayG * deltaTime);
            float coszw = Mathf.Cos(decayW * deltaTime);
            float sinzw = Mathf.Sin(decayW * deltaTime);
            float lhs1 = position;
            float ls2 = (curVel + decayG * position) / decayW;

            // The offset is a cosine and a sine at the damped frequency decayW, scaled by the
            // e^(−decayG·dt) envelope. ls2 sets the sine part so the starting velocity matches.
            pPos = equilibriumPos + decayFrequency * (lhs1 * coszw + ls2 * sinzw);
            pVel = -decayFrequency * ((lhs1 * decayG - ls2 * decayW) * coszw + (lhs1 * decayW + ls2 * decayG) * sinzw);
        }
    }

    /// <summary>
    /// Vector form of the same solver. The branches and thresholds match the float overload and are
    /// applied to whole vectors with shared coefficients.
    /// </summary>
    public static void CalcDampedSimpleHarmonicMotion(Vector3 currentPos, Vector3 currentVel, Vector3 equilibriumPos, float deltaTime, float angularFrequency, float dampingRatio, out Vector3 pPos, out Vector3 pVel)
    {
        if (angularFrequency < 0.0001f)
        {
            pPos = currentPos;
            pVel = currentVel;
            return;
        }

        if (dampingRatio < 0f)
        {
            dampingRatio = 0f;
        }

        Vector3 pos0 = currentPos - equilibriumPos;
        Vector3 vel0 = currentVel;

        if (dampingRatio > 1.0001f)
        {
            // Overdamped.
            float zb = -angularFrequency * dampingRatio;
            float zd = angularFrequency * Mathf.Sqrt(dampingRatio * dampingRatio - 1.0f);
            float z1 = zb - zd;
            float z2 = zb + zd;
            float decayFrequency1 = Mathf.Exp(z1 * deltaTime);
            float decayFrequency2 = Mathf.Exp(z2 * deltaTime);

            Vector3 num1 = (vel0 - pos0 * z2) / (-2f * zd);
            Vector3 num2 = pos0 - num1;
            pPos = equilibriumPos + num1 * decayFrequency1 + num2 * decayFrequency2;
            pVel = num1 * z1 * decayFrequency1 + num2 * z2 * decayFrequency2;
        }
        else if (dampingRatio > 0.9999f)
        {
            // Critically damped.
            float decayFrequency = Mathf.Exp(-angularFrequency * deltaTime);
            Vector3 num8 = vel0 + angularFrequency * pos0;
            Vector3 num9 = pos0;
            Vector3 num10 = (num8 * deltaTime + num9) * decayFrequency;

            pPos = equilibriumPos + num10;
            pVel = num8 * decayFrequency - num10 * angularFrequency;
        }
        else
        {
            // Underdamped.
            float decayG = angularFrequency * dampingRatio;
            float decayW = angularFrequency * Mathf.Sqrt(1 - dampingRatio * dampingRatio);
            float decayFrequency = Mathf.Exp(-decayG * deltaTime);
            float coszw = Mathf.Cos(decayW * deltaTime);
            float sinzw = Mathf.Sin(decayW * deltaTime);
            Vector3 lhs1 = pos0;
            Vector3 ls2 = (vel0 + decayG * pos0) / decayW;

            pPos = equilibriumPos + decayFrequency * (lhs1 * coszw + ls2 * sinzw);
            pVel = -decayFrequency * ((lhs1 * decayG - ls2 * decayW) * coszw + (lhs1 * decayW + ls2 * decayG) * sinzw);
        }
    }

}

[System.Serializable]
public class SpringJointTransform
{
    public Transform joint;
    /// <summary>
    /// Captured from joint.localPosition by SpringJoints at start, then treated as a point in
    /// root's space.
    /// </summary>
    private Vector3 localStartPos;
    public SpringVector3 spring;

    public Vector3 GetLocalStartPos()
    {
        return localStartPos;
    }

    public void SetLocalStartPos(Vector3 pos)
    {
        localStartPos = pos;
    }
}

public class SpringJoints : MonoBehaviour {
    public Transform root;
    public SpringJointTransform[] joints;
    public float clampDist = 1.0f;

	void Start () {
	    foreach (var sjt in joints)
        {
            // Rest positions must be captured before the first Update, which turns them into world
            // targets.
            sjt.SetLocalStartPos(sjt.joint.localPosition);
        }
	}
	
	void Update () {
        foreach (var sjt in joints)
        {
            // The target is recomputed every frame, so the joint follows the root as it moves and
            // turns.
            sjt.spring.TargetValue = root.TransformPoint(sjt.GetLocalStartPos());

            sjt.spring.Update();

            var dist = Vector3.Distance(sjt.spring.CurrentPos, sjt.spring.TargetValue);

            // If the spring trails more than clampDist behind, half the gap is closed at once: a
            // 3-unit gap with clampDist 1 drops to 1.5.
            if (dist > clampDist)
            {
                sjt.spring.CurrentPos = Vector3.Lerp(sjt.spring.CurrentPos, sjt.spring.TargetValue, 0.5f);
            }

            sjt.joint.position = sjt.spring.CurrentPos;
        }
    }
}
