using UnityEngine;

/// <summary>
/// A placeholder with no behaviour.
/// </summary>
public class FakeFallState : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
