using UnityEngine;

/// <summary>
/// Use this component on any object that you need to tell
/// a) that it's been hit by water OnTriggerStay
/// b) that it's been hit by water for the first time
/// </summary>
public class WaterReactiveBehavior : MonoBehaviour
{
    /// <summary>
    /// Set once, never reset, so InitialBlast fires only on the first active blast for the
    /// component's lifetime.
    /// </summary>
    bool hasBeenHitByWater = false;
    public virtual void BlastStay()
    {
        
    }

    public virtual void InitialBlast()
    {
        
    }

    void OnTriggerStay(Collider c)
    {
        WaterBlast b = c.GetComponent<WaterBlast>();
        // Only a WaterBlast that is currently blasting counts. Its trigger merely overlapping does
        // nothing.
        if (b && b.IsBlasting())
        {
            if(!hasBeenHitByWater)
            {
                hasBeenHitByWater = true;
                InitialBlast();
            }
            BlastStay();
        }
    }

}
