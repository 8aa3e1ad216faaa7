/*
 * Drives a drawing trail: while grabbed, the trail follows the marker tip with unlimited lifetime.
 * Each grab first shrinks the trail width to zero and clears the trail, then lets the width ease
 * back to drawingTrailSize.
 */
using UnityEngine;

public class MarkerController : MonoBehaviour
{
    public bool _drawing;

    public Transform trailHolder;
    public Transform markerTrailPosition;
    public TrailRenderer trail;

    public float lifetimeRecoverySpeed = 1f;

    public float drawingTrailSize = 1f;

    public float trailResetSpeed = 1f;

    bool _mustResetSize;

    private float _currentTrailSize;

    void Update()
    {
        float targetTrailSize = drawingTrailSize;
        if (_drawing == true) {
            trailHolder.position = markerTrailPosition.position;

            trail.time = Mathf.Infinity;
        } 

        if(_mustResetSize == true) 
        {
            targetTrailSize = 0f;

            // Once the width falls to 0.01 or below, setting trail time to 0 drops the old points;
            // the next drawing frame restores unlimited time.
            if(_currentTrailSize <= 0.01f) {
                _mustResetSize = false;
                trail.time = 0f;
            }
        }

        _currentTrailSize = Mathf.Lerp(_currentTrailSize, targetTrailSize, trailResetSpeed * Time.deltaTime);
        trail.startWidth = _currentTrailSize;
        trail.endWidth = _currentTrailSize;
    }

    public void OnGrab() {
        _drawing = true;

        _mustResetSize = true;
    }

    public void OnRelease() {
        _drawing = false;
    }
}
