using UnityEngine;

/// <summary>
/// No behaviour; both callbacks are empty.
/// </summary>
public class Combinations : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

    }
}
