/*
 * Pressing opens a hack in RM.os1HackingWindow, whose callback then raises onHackEvent.
 */
using UnityEngine;
using UnityEngine.Events;

public class ButtonHack : Button
{
    public UnityEvent onHackEvent;
    
    public override void Do()
    {
        RM.os1HackingWindow.StartHack(() =>
        {
            onHackEvent.Invoke();
        });
    }
}
