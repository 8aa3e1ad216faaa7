/*
 * Draws the tongue as a two-point line from its source to a spring-smoothed copy of the tip
 * position, and moves the tip graphic to that smoothed point.
 */
using UnityEngine;

public class FrogTongue : MonoBehaviour {

    public Transform tongueTip;
    public Transform tongueTipGraphic;
    public Transform tongueSource;
    public Material tongueMat;
    LineRenderer lineRenderer;
    public SpringVector3 tipSpring;

    public Color c1 = Color.yellow;
    public Color c2 = Color.red;

    void Start()
    {
        lineRenderer = gameObject.AddComponent<LineRenderer>();
        lineRenderer.material = tongueMat;
        lineRenderer.startWidth = 0.1f;
        lineRenderer.endWidth = 0.1f;
        lineRenderer.positionCount = 2;

        lineRenderer.useWorldSpace = true;

        lineRenderer.startColor = c1;
        lineRenderer.endColor = c2;

    }

    void Update()
    {
        // The spring chases the real tip each frame, so the drawn tip lags it.
        tipSpring.TargetValue = tongueTip.position;
        tipSpring.Update();

        lineRenderer.SetPosition(0, tongueSource.position);
        
        Vector3 tipPos = tipSpring.CurrentPos;
        
        // Vector3.Equals compares components exactly, so only a tip placed exactly on the source,
        // as Detach does, skips the spring lag and retracts at once.
        if(tongueTip.position.Equals(tongueSource.position))
        {
            tipPos = tongueSource.position;
        }

        lineRenderer.SetPosition(1, tipPos);
        tongueTipGraphic.position = tipPos;
    }
}
