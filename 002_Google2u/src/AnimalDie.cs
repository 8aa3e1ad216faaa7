using UnityEngine;

/// <summary>
/// Added to an animal that dies (WaterBlast: an ingredient that reached the floor): it moves to
/// the dead layer, where its AI, chasing and wandering stop, and rolls onto its back.
/// </summary>
public class AnimalDie : MonoBehaviour
{
    void Start()
    {
        gameObject.layer = Globals.deadLayer;
        transform.Rotate(0f, 0f, 180f);
    }
}
