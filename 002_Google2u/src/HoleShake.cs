using UnityEngine;

public class HoleShake : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        // Registers unconditionally, so the last instance to start wins.
        RM.holeShake = this;
    }

    public void Shake()
    {

    }
}
