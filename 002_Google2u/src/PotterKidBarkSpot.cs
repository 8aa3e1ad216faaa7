/*
 * Data for one bark trigger point: its world position, a multiplier on the trigger radius, and a
 * flag that makes it usable only once.
 */
using UnityEngine;

[System.Serializable]
public class PotterKidBarkSpot
{
    public bool onlyUseOnce;

    [HideInInspector]
    public bool used;

    public Vector3 worldPosition = Vector3.zero;
    
    public float size = 1f;
    
    public void OnUse()
    {
        if (onlyUseOnce)
        {
            used = true;
        }
    }
}
