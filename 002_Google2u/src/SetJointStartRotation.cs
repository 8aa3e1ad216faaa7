using UnityEngine;

public class SetJointStartRotation : MonoBehaviour
{
    public Vector3 startRotation;

    /// <summary>
    /// Set in Awake so the rotation is in place before joints are set up in Start.
    /// </summary>
    void Awake()
    {
        transform.rotation = Quaternion.Euler(startRotation);
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }
}
