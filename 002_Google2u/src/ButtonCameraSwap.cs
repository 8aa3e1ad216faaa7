/*
 * A button whose press, hold completion or the debug C key asks RM.hudCameraSwap to switch to
 * goalCam, with an editor gizmo line drawn from the button to that camera.
 */
using System;
using UnityEngine;
using Object = System.Object;

public class ButtonCameraSwap : Button
{
    public bool startOnThisCamera;

    public Camera goalCam;

    public HoleMovement newHoleMovement;

    public HoleScale newHoleScale;

    public HoleContents newHoleContents;

    public void Start()
    {
    }

    public override void Do()
    {
        this.CameraSwap();
    }

    private void Update()
    {
        // Every enabled instance polls this key, so with several in a scene a single press makes
        // each of them request its own goalCam in the same frame.
        if (DebugControls.Key(KeyCode.C))
        {
            this.CameraSwap();
        }
    }

    private void CameraSwap()
    {
        RM.hudCameraSwap.Swap(goalCam);
    }

    private void SwitchColliderOff()
    {
        ButtonCameraSwap[] button = FindObjectsOfType(typeof (ButtonCameraSwap)) as ButtonCameraSwap[];

        foreach (ButtonCameraSwap b in button)
        {
            b.GetComponent<Collider>().enabled = true;
        }
    }

    public void FinishHold()
    {
        this.Do();
    }

    public void OnDrawGizmos()
    {
        if (this.goalCam != null)
        {
            Gizmos.DrawLine(this.transform.position, this.goalCam.transform.position);
        }
    }
}
