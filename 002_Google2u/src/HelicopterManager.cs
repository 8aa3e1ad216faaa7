/*
 * Start and Update have empty bodies, so the component does nothing.
 */
using UnityEngine;

public class HelicopterManager : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
