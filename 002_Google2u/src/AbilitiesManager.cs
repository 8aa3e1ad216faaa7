/*
 * Tracks whether the launch ability is available and switches the launch gear and hole UI along
 * with it. Start registers the instance on RM and tries Setup, and Update keeps retrying Setup
 * until RM.levelSettings exists, at which point the level's delivery data can force launching off.
 */
using UnityEngine;

public class AbilitiesManager : MonoBehaviour {
    [HideInInspector]
    public bool launchUnlocked = false;
    private bool _launchForceLocked = false;
    private bool _setup = false;

	// Use this for initialization
	void Start () {
        RM.abilitiesManager = this;
        Setup();
	}

    private void Update()
    {
        if (!_setup)
        {
            Setup();
        }
    }

    private void Setup()
    {
        if (RM.levelSettings != null)
        {
            if (RM.levelSettings.deliveryData != null)
            {
                // A level whose delivery data does not permit launch locks SetLaunch out for good.
                SetLaunchForceLocked(!RM.levelSettings.deliveryData.permitsLaunch);
            }

            _setup = true;
        }
    }

    void HideHole()
    {
        RM.holeScale.Hide();
        RM.holeTriggerTop.hidden = true;
    }

    void ShowHole()
    {
        RM.holeScale.Show();
        RM.holeTriggerTop.hidden = false;
    }

    public void SetLaunchForceLocked(bool l)
    {
        _launchForceLocked = l;
    }

    /// <summary>
    /// Does nothing while force-locked, so launchUnlocked keeps its old value; otherwise
    /// launchUnlocked records the last state that was accepted.
    /// </summary>
    public void SetLaunch(bool active, GameObject topObject, bool goingIn = true)
    {
        if (_launchForceLocked)
        {
            return;
        }

        if (active)
        {
            RM.launchGear.SetLaunchGear(true, true);
            RM.gameUI.SetHoleUI(true, true);
            RM.gameUI.SetNewHoleObject(topObject, goingIn);
        }
        else
        {
            RM.launchGear.SetLaunchGear(false, true);
            RM.gameUI.SetNewHoleObject(null, goingIn);
            RM.gameUI.SetHoleUI(false, true); // SET UI AFTER ON PURPOSE
            
        }

        launchUnlocked = active;
    }





}
