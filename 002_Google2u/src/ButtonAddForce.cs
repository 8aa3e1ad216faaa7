/*
 * Holds a target transform and a private Do method that pushes its Rigidbody forward with force
 * 80.
 */
using UnityEngine;
using UnityEngine.UI;


public class ButtonAddForce : MonoBehaviour
{
    public Transform obj;
    
    void Start ()
    {
        
    }

    void Update ()
    {
    }

    private void Do()
    {
        print("k");
        obj.GetComponent<Rigidbody>().AddForce(Vector3.forward * 80);
    }
}
