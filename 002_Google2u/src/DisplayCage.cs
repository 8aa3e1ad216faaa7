/*
 * Holds a set of cage bars as kinematic physics pieces until BreakCage is called. It then releases
 * them outward once, plays a break sound and lets the caged object start falling.
 */
using UnityEngine;
using UnityEngine.Events;

public class DisplayCage : MonoBehaviour {
    public FallState heldFallState;
    public Transform barsHolder;
    public float barExplosionForce = 3f;
    public string barBreakSound = "Metal Break";
    private FallState[] bars;
    private bool _broken;

    private void Start() {
        // Every FallState under barsHolder, including one on the holder itself, counts as a bar.
        bars = barsHolder.GetComponentsInChildren<FallState>();
        for (int a = 0; a < bars.Length; a++) {
            // The large freezeUntilCamera value together with isKinematic keeps the bars fixed
            // until the cage breaks.
            bars[a].freezeUntilCamera = 999;
            bars[a].GetRigidbody().isKinematic = true;
        }
    }
    /// <summary>
    /// Only the first call has any effect, because the _broken flag makes later calls do nothing.
    /// </summary>
    public void BreakCage() {
        if (!_broken) {
            _broken = true;
            for (int a = 0; a < bars.Length; a++) {
                bars[a].freezeUntilCamera = 0;
                bars[a].GetRigidbody().isKinematic = false;
                // The bars are pushed away from barsHolder's position, with an explosion radius of
                // 3 units.
                bars[a].GetRigidbody().AddExplosionForce(barExplosionForce, barsHolder.position, 3f);
            }
            // The sound is skipped when barBreakSound is set to an empty string.
            if (barBreakSound != string.Empty) {
                AudioController.Play(barBreakSound);
            }
            heldFallState.freezeUntilCamera = 0;
        }
    }
}
