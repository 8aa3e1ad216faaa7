/*
 * Watches how close the hole is to an activation point. Once the hole has stayed near long enough,
 * it raises danger on the RangerRadio and kicks a sign along the hole's movement. A hysteresis
 * band decides contact, and a charge timer fills at 1 per second while touching and drains at 2
 * per second otherwise. Activation stays locked until the charge falls back to
 * reactivationThreshold, and a separate cooldown stops repeated danger events within
 * timeBeforeIncreaseDangerAgain seconds.
 */
using UnityEngine;

public class RangerDangerSpot : MonoBehaviour {
    public float holeDetectRange = 3.0f;
    public float holeBufferZone = 0.5f;

    public int dangerPoints = 2;
    public float activationTime = 2f;
    public float reactivationThreshold = 0.75f;
    
    public Transform activationPoint;
    public Rigidbody signBody;
    public Vector2 signKickForce = new Vector2(2, 20);
    public IndicatorLight indicatorLight;

    float currentTime;
    bool _isTouchingHole;
    bool _canActivate = true;

    bool _canIncreaseDanger = true;
    float _canIncreaseDangerTimer;
    public float timeBeforeIncreaseDangerAgain = 2;

    private void Start() {
        
    }

    private void Update() {
        CheckHole();
    }

    void CheckHole() {
        float dist = Vector3.Distance(RM.holePos, activationPoint.position);
        // Contact starts inside holeDetectRange but only ends beyond range plus buffer. With 3 and
        // 0.5, a hole at 3.2 keeps whichever state it had, so the flag does not flicker at the
        // edge.
        if (!_isTouchingHole) {
            if (dist < holeDetectRange) {
                _isTouchingHole = true;
            }
        }
        else {
            if (dist > holeDetectRange + holeBufferZone) {
                _isTouchingHole = false;
            }
        }

        float timeToAdd = 1f * Time.deltaTime;
        if (!_isTouchingHole) {
            timeToAdd = -2f * Time.deltaTime;
        }
        currentTime += timeToAdd;
        // The charge stays within 0..activationTime. With activationTime 2 it takes 2 seconds of
        // contact to fill and 1 second away to empty.
        currentTime = Mathf.Clamp(currentTime, 0, activationTime);

        // While the cooldown runs the light holds its color. Once the cooldown goes negative,
        // danger may be raised again and the light is sent back toward 0.
        if (_canIncreaseDangerTimer >= 0) {
            _canIncreaseDangerTimer -= 1 * Time.deltaTime;
        }
        else {
            _canIncreaseDanger = true;
            if (indicatorLight) indicatorLight.SetTargetColor(0f);
        }

        float normalTime = currentTime / activationTime;
        if (normalTime >= 0.99f) {
            if (_canActivate) {
                if (_canIncreaseDanger) {
                    _canIncreaseDanger = false;
                    FindObjectOfType<RangerRadio>().OnDangerEvent(dangerPoints);
                }
                
                // The cooldown restarts on every activation, even when no event was sent because
                // the previous cooldown had not run out.
                _canIncreaseDangerTimer = timeBeforeIncreaseDangerAgain;
                if (indicatorLight) {
                    // Capping the light's current value at 0.25 before targeting 1 makes it
                    // visibly ramp up even if it was still lit.
                    indicatorLight.colorSpring.CurrentValue = Mathf.Min(indicatorLight.colorSpring.CurrentValue, 0.25f);
                    indicatorLight.SetTargetColor(1f);
                }
                
                Vector3 forceDir = RM.holeMovement.GetHoleMovementDirection();
                // Flattening and normalising makes the kick speed a random value between
                // signKickForce.x and .y (2 to 20 by default). It is applied as a velocity change,
                // whatever the sign's mass.
                forceDir.y = 0;
                forceDir.Normalize();
                forceDir *= UnityEngine.Random.Range(signKickForce.x, signKickForce.y);
                signBody.AddForce(forceDir, ForceMode.VelocityChange);
                _canActivate = false;
            }
        }else if (normalTime <= reactivationThreshold && !_canActivate) {
            Debug.Log(name + " can now activate again");
            _canActivate = true;
        }

    }

    private void OnDrawGizmos() {
        if (activationPoint != null) {
            Gizmos.color = Color.red;
            if (_isTouchingHole) {
                Gizmos.color = Color.blue;
            }
            Gizmos.DrawRay(activationPoint.position, Vector3.up*2);
            float normalTime = currentTime / activationTime;
            Gizmos.color = Color.Lerp(Color.red, Color.blue, normalTime);
            Utils.DrawCircle(activationPoint.position, holeDetectRange);

            if (_canActivate) {
                Gizmos.DrawWireSphere(activationPoint.position, holeDetectRange * 0.5f);
            }
        }
    }

}
