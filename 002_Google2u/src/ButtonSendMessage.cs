/*
 * Pressing calls the named method on receiver through SendMessage, falling back to this object; a
 * missing method is ignored.
 */
using UnityEngine;

public class ButtonSendMessage : Button
{
    public string function;
    public GameObject receiver;

    public override void Do()
    {
        // The fallback is stored, so later presses and the gizmo use this object too.
        if (receiver == null)
            receiver = gameObject;
        receiver.SendMessage(function, SendMessageOptions.DontRequireReceiver);
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;
        if (receiver != null) Gizmos.DrawLine(transform.position, receiver.transform.position);
    }
}
