/*
 * Polls the lid hinge every frame and, once its angle passes hingeMaxAngle (80 by default), shows
 * the hidden launch object and hands it to the launcher; _dumped limits this to one launch, even
 * if DumpContents is also called directly.
 */
using UnityEngine;

public class Dumpster : MonoBehaviour
{
    public Launcher launcher;
    public GameObject launchObject;
    public float launchForce = 2f;
    private HingeJoint hinge;
    public float hingeMaxAngle = 80;
    bool _dumped = false;

    void Start()
    {
        launchObject.SetActive(false);
        hinge = GetComponent<HingeJoint>();
    }

    void Update()
    {
        if (hinge.angle > hingeMaxAngle)
        {
            DumpContents();
        }
    }

    public void DumpContents()
    {
        if (!_dumped)
        {
            launchObject.SetActive(true);
            launcher.Launch(launchObject, launchForce, -1f);
            _dumped = true;
        }
        
    }
}
