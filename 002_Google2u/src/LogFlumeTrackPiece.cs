/*
 * Lets a water blast lift a loose track piece until it reaches goalHeight, then locks it there.
 * The piece rises while the water keeps hitting, Update watches its height, and OnFixed pins it
 * and notifies listeners once.
 */
using System;
using UnityEngine;

public class LogFlumeTrackPiece : WaterReactiveBehavior
{
    public GameObject trackPiece;
    private Rigidbody _r;
    private bool trackFixed;
    public Action OnTrackFixed;
    public float waterForce = 5f;
    public float goalHeight = 2f;

    private void Start()
    {
        _r = trackPiece.GetComponent<Rigidbody>();
    }

    private void Update()
    {
        // The trackFixed guard makes OnFixed run only once, even though the height check repeats
        // every frame.
        if(!trackFixed)
        {
            if(trackPiece.transform.position.y >= goalHeight)
            {
                OnFixed();
            }
        }
    }

    public bool GetTrackFixed()
    {
        return trackFixed;
    }

    void OnFixed()
    {
        trackFixed = true;
        // Making the piece kinematic before snapping it to goalHeight stops gravity or further
        // blasts from moving it off the track again.
        _r.isKinematic = true;
        trackPiece.transform.SetPositionY(goalHeight);
        AudioController.Play("Tick");
        OnTrackFixed?.Invoke();
    }

    public override void BlastStay()
    {
        // Called every physics contact frame while a blast overlaps. Acceleration mode ignores
        // mass, so waterForce 5 must beat gravity's roughly 9.8 for the piece to rise.
        _r.AddForce(Vector3.up * waterForce, ForceMode.Acceleration);
    }

    public override void InitialBlast()
    {
        
    }

    void OnDrawGizmos()
    {
        if(trackPiece != null)
        {
            Gizmos.DrawWireCube(new Vector3(trackPiece.transform.position.x, goalHeight, trackPiece.transform.position.z), new Vector3(1, 0, 1));
        }
    }
}
