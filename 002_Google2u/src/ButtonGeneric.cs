/*
 * Do sends a BroadcastMessage named functionName to receivingObject and its children, and prints a
 * notice instead when either one is unset.
 */
using UnityEngine;

public class ButtonGeneric : Button {

    public GameObject receivingObject;
    public string functionName;

    public override void Do()
    {
        if (receivingObject != null)
        {
            // Only a null name is caught here, and any non-null string is passed on unchanged.
            if (functionName != null)
            {
                print("Broadcasting: " + functionName + " to " + receivingObject.name);
                receivingObject.BroadcastMessage(functionName);
            }
            else
            {
                print(transform.name + " missing function name");
            }
        }
        else
        {
            print(transform.name + " missing receiving object");
        }
    }
}
