/*
 * Base class for interactive objects: subclasses override Do, Hold and Up, and a caller invokes
 * Hover on every frame the pointer is over the object. Hover fires OnHoverStart once and refills a
 * short cooldown. LateUpdate counts that cooldown down in unscaled time, so OnHoverEnd fires about
 * 0.085 seconds after the last Hover call even while timeScale is zero.
 */
using UnityEngine;

public class Button : MonoBehaviour
{
    const float HOVER_COOLDOWN = .085f;

    float _hoverCooldownTimer;
    bool _isHovering;

    bool _anyTouchCanHold = false;

    public virtual void SetAnyTouchCanHold(bool touch)
    {
        _anyTouchCanHold = touch;
    }

    public virtual bool GetAnyTouchCanHold()
    {
        return _anyTouchCanHold;
    }

    public virtual void Do()
    {
        print("Button Super Do - this should never be called. Did you forget to inherit from Button?");
    }

    public virtual bool Hold ()
    {
        return false;
    }

    public virtual void Up()
    {

    }

    public virtual void Hover ()
    {
        if (!_isHovering)
        {
            _isHovering = true;
            OnHoverStart();
        }

        // Each call refills the cooldown, so hovering lasts as long as Hover keeps arriving more
        // often than every 0.085 seconds.
        _hoverCooldownTimer = HOVER_COOLDOWN;
    }

    public virtual void OnHoverStart ()
    {

    }

    public virtual void OnHoverEnd ()
    {

    }

    public virtual void LateUpdate()
    {
        if (_isHovering && _hoverCooldownTimer > 0)
        {
            _hoverCooldownTimer -= 1 * Time.unscaledDeltaTime;

            if (_hoverCooldownTimer <= 0)
            {
                OnHoverEnd();
                _isHovering = false;
            }
        }
    }

    public bool GetIsHovering ()
    {
        return _isHovering;
    }
}
