/*
 * One-shot button that makes a hidden building drop from ySpawnHeight with iTween and shakes the
 * camera when it lands. Landings are counted in a static counter shared by every ButtonBuilding.
 * Once six have landed, the picnic object appears, the surveyor is hidden and lastCam is triggered
 * half a second later.
 */
using UnityEngine;

public class ButtonBuilding : Button
{
    public Transform buildingToSpawn;

    public float ySpawnHeight;
    public float animationTime;

    public ButtonCameraSwap lastCam;

    public Transform picnic;
    public Transform surveyor;

    bool spent;

    /// <summary>
    /// Static, so the count is shared across instances and this code never resets it.
    /// </summary>
    public static int numBuilt = 0;

    void Start()
    {
        buildingToSpawn.gameObject.SetActive(false);
        picnic.gameObject.SetActive(false);
    }

    public override void Do()
    {
        if (!spent)
        {
            spent = true;
            SpawnBuilding();
        }
    }

    public override bool Hold ()
    {
        return false;
    }

    public void FinishHold ()
    {
        Do();
    }

    void SpawnBuilding ()
    {
        buildingToSpawn.gameObject.SetActive(true);
        iTween.MoveFrom(buildingToSpawn.gameObject,
            iTween.Hash("y", ySpawnHeight, "time", animationTime, "easetype", iTween.EaseType.easeInQuad));
        // The delay equals the tween time, so the shake and the count happen when the drop ends.
        Invoke("OnBuildingSpawned", animationTime);
    }

    void OnBuildingSpawned ()
    {
        CameraShake();
        numBuilt++;
        print("num built: " + numBuilt);
        if (numBuilt >= 6)
        {
            picnic.gameObject.SetActive(true);
            Invoke("GoBackCamera", .5f);
            surveyor.gameObject.SetActive(false);
        }
    }

    void GoBackCamera ()
    {
        lastCam.Do();
    }

    void CameraShake()
    {
        iTween.ShakePosition(RM.camera.gameObject, iTween.Hash("time", .24f, "y", .75f));
    }
}
