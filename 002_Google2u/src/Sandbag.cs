/*
 * Turns a drawstring's pulled state into four events: one-frame events on the switch to pulled and
 * to released, and per-frame hold events otherwise. With the override on, the drawstring's
 * activeMaxY is set to the override value while held and restored to the value captured in Start
 * while idle.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using UnityEngine.Events;

public class Sandbag : MonoBehaviour
{
    public Drawstring drawstring;

    public UnityEvent onIdleDown;
    public UnityEvent onIdleHold;
    public UnityEvent onPulledDown;
    public UnityEvent onPulledHold;

    private bool _isPulled = false;

    public bool overrideMaxYOnPulled;
    public float overrideMaxYPulled = 0.0f;

    private float _originaMaxYPulled = 0.0f;
    
    void Start()
    {
        // Captured once, so any later outside change to activeMaxY is overwritten when idle.
        _originaMaxYPulled = drawstring.activeMaxY;
    }

    void Update()
    {
        var pulled = drawstring.IsPulled();
        
        // Compares last frame's state with this frame's. On a transition frame only the transition
        // event fires, so hold events and the maxY swap begin one frame later.
        if (_isPulled && !pulled)
        {
            onIdleDown.SafeInvoke();
        }
        else if (!_isPulled && pulled)
        {
            onPulledDown.SafeInvoke();
        }
        else if (_isPulled)
        {
            onPulledHold.SafeInvoke();
            if (overrideMaxYOnPulled)
            {
                drawstring.activeMaxY = overrideMaxYPulled;
            }
        }
        else if (!_isPulled)
        {
            onIdleHold.SafeInvoke();
            if (overrideMaxYOnPulled)
            {
                drawstring.activeMaxY = _originaMaxYPulled;
            }
        }

        // Stored last, so the next frame compares against this one.
        _isPulled = pulled;
    }
}
