/*
 * A pressable button that gives scale and colour feedback on a child content transform and raises
 * UnityEvents, sounds and haptics on touch, hold and release. Setup caches the collider, scales
 * and resting colour, either from Start or lazily from SetButtonActive. A press snaps content to
 * the touch colour and pressed scale, release eases it to the hover scale and resting colour, and
 * hover start and end ease between the hover and start scales. Colour eases run as EaseColor
 * coroutines in _colorEase and scale eases as TorvaBexEasing coroutines in _currentEase, and each
 * new ease stops the previous one of its kind.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[SelectionBase]
public class ButtonDeluxe : Button
{
    [Tooltip("This is the stuff that scales. It should be a child")]
    public Transform content;
    public UnityEvent onTouch = new UnityEvent();
    public UnityEvent onHold = new UnityEvent();
    public UnityEvent onRelease = new UnityEvent();
    public bool animateScale;
    public bool animateColor;
    Color normalColor;
    Color originalNormalColor;
    public Color hoverColor;
    public Color touchColor;

    Collider _collider; //the collider of THIS object
    Renderer _renderer;
    Material _mat;
    public SuperTextMesh _stm;
    /// <summary>
    /// Picks which of the content renderer's materials is tinted when no SuperTextMesh is set.
    /// </summary>
    public int materialIndex = 0;

    Vector3 _startContentScale;
    Vector3 _contentScaleHover;
    Vector3 _contentScaleDown;

    Vector3 _startButtonScale;

    /// <summary>
    /// Handles of running eases, kept so the next ease of the same kind can stop them first.
    /// </summary>
    Coroutine _currentEase;
    Coroutine _colorEase;
    Coroutine _buttonScaleEase;

    bool _isHeld = false;
    public string onTouchSound = String.Empty;
    public string onReleaseSound = String.Empty;
    
    public bool anyTouchCanHold = false;

    private bool useHapticFeedback = true;
    
    /// <summary>
    /// Length in seconds of every colour and scale ease; hover end uses 1.1 times this.
    /// </summary>
    float _easeTime = 0.03f;
    private bool _setup;
    private bool _isActive = true;

    void Start()
    {        
        SetAnyTouchCanHold(anyTouchCanHold);
        
        if(_setup==false)
            Setup();
    }

    void Setup()
    {
        if (animateColor)
        {
            _renderer = content.GetComponentInChildren<Renderer>();
            // Renderer.materials returns instanced copies, so tinting _mat changes only this
            // renderer.
            if (_renderer != null) _mat = _renderer.materials[materialIndex];

            // The text mesh takes precedence over the material as colour source; if the material
            // has no _Color, normalColor keeps its default value.
            if (_stm != null)
            {
                SetNormalColor(_stm.color);
                originalNormalColor = normalColor;
            }
            else
            {
                if (_mat.HasProperty("_Color"))
                    SetNormalColor(_mat.color);
                originalNormalColor = normalColor;
            }
            SetColorImmediately(normalColor);
        }

        if (animateScale)
        {
            SetContentScale(content.localScale);
        }

        _collider = GetComponent<Collider>();

        _startButtonScale = transform.localScale;

        _setup = true;
    }

    public void SetButtonActive(bool active, bool anim = true)
    {
        // Setup runs here too because this can be called before Start.
        if (_setup == false) Setup();
        _collider.enabled = active;
        if (anim)
        {
            if (_buttonScaleEase != null) TorvaBexEasing.StopEase(transform, _buttonScaleEase);
            // Inactive buttons ease or snap to a scale of (0, 0.333, 0), and the flag set below is
            // what OS1LayoutGroup reads to leave them out of the layout.
            if (active)
                _buttonScaleEase = TorvaBexEasing.EaseLocalScaleTo(transform, _startButtonScale, 0.2f, TorvaBexEasing.EaseType.EaseOutQuad);
            else
                _buttonScaleEase = TorvaBexEasing.EaseLocalScaleTo(transform, new Vector3(0, 0.333f, 0), 0.2f, TorvaBexEasing.EaseType.EaseOutQuad);
        }
        else
        {
            if (active)
                transform.localScale = _startButtonScale;
            else
                transform.localScale = new Vector3(0, 0.333f, 0);
        }
        _isActive = active;
    }

    public bool GetButtonIsActive()
    {
        return _isActive;
    }

    public void SetContentScale(Vector3 scale)
    {
        // Hover scale is 10% larger and pressed scale 10% smaller; content at (1,1,1) gives 1.1
        // and 0.9 on each axis.
        _startContentScale = scale;
        _contentScaleHover = _startContentScale;
        _contentScaleHover *= 1.1f;
        _contentScaleDown = scale;
        _contentScaleDown *= 0.9f;
    }

    public override void Do()
    {
        // A disabled component ignores the press entirely, so _isHeld, events and effects stay
        // unchanged.
        if (!enabled) return;

        if (onTouchSound != String.Empty)
            AudioController.Play(onTouchSound);

        if (animateColor)
        {
            if (_colorEase != null)
                StopCoroutine(_colorEase);

            SetColorImmediately(touchColor);
        }

        if (animateScale)
        {
            if (_currentEase != null)
                TorvaBexEasing.StopEase(content, _currentEase);

            // Press feedback is an instant snap, while release and hover ease.
            content.localScale = _contentScaleDown;
        }

        onTouch.Invoke();

        // _isHeld is set by Do and Hold and cleared by Up.
        _isHeld = true;
        if (useHapticFeedback)
            RM.os1RumbleManager.Haptic_ButtonDown();
    }

    public override bool Hold()
    {
        if (!enabled) return false;
        _isHeld = true;
        onHold.Invoke();
        return true;
    }

    public override void Up()
    {
        if (!enabled) return;
        if (animateColor)
        {
            if (_colorEase != null)
                StopCoroutine(_colorEase);
            _colorEase = StartCoroutine(EaseColor(normalColor, TorvaBexEasing.EaseType.EaseOutExpo));
        }
        if (animateScale)
        {
            if (_currentEase != null)
                TorvaBexEasing.StopEase(content, _currentEase);

            // The release sound plays only when animateScale is on, as it sits inside this branch.
            if (onReleaseSound != String.Empty)
                AudioController.Play(onReleaseSound);
            
            // Release returns to the hover scale, not the start scale, and the callback writes the
            // exact target value.
            _currentEase = TorvaBexEasing.EaseLocalScaleTo(content, _contentScaleHover, _easeTime, TorvaBexEasing.EaseType.EaseOutBack, () =>
                {
                    content.localScale = _contentScaleHover;
                }, true);
        }

        onRelease.Invoke();

        _isHeld = false;
        if (useHapticFeedback)
            RM.os1RumbleManager.Haptic_ButtonUp();
    }

    public override void LateUpdate()
    {
        base.LateUpdate();
    }

    public bool GetIsHeld()
    {
        return _isHeld;
    }

    public override void OnHoverStart()
    {
        if (!enabled) return;
        if (animateColor)
        {
            if (_colorEase != null)
                StopCoroutine(_colorEase);
            _colorEase = StartCoroutine(EaseColor(hoverColor, TorvaBexEasing.EaseType.EaseOutExpo));
        }
        if (animateScale)
        {
            if (_currentEase != null)
                TorvaBexEasing.StopEase(content, _currentEase);

            _currentEase = TorvaBexEasing.EaseLocalScaleTo(content, _contentScaleHover, _easeTime, TorvaBexEasing.EaseType.EaseOutQuad, () =>
                {
                    content.localScale = _contentScaleHover;
                }, true);
        }
    }

    public override void OnHoverEnd()
    {
        // This checks activeInHierarchy rather than enabled so it still runs when OnDisable calls
        // it after only this component is disabled; Unity can't start coroutines on an inactive
        // object.
        if (!gameObject.activeInHierarchy) return;
        if (animateColor)
        {
            if (_colorEase != null)
                StopCoroutine(_colorEase);
            _colorEase = StartCoroutine(EaseColor(normalColor, TorvaBexEasing.EaseType.Linear));
        }
        if (animateScale)
        {
            if (_currentEase != null)
                TorvaBexEasing.StopEase(content, _currentEase);

            _currentEase = TorvaBexEasing.EaseLocalScaleTo(content, _startContentScale, _easeTime * 1.1f, TorvaBexEasing.EaseType.EaseOutBack, () =>
                {
                    content.localScale = _startContentScale;
                }, true);
        }
    }

    void OnDisable()
    {
        // Disabling mid-hover starts the same return to resting colour and scale as a hover end.
        if (GetIsHovering()) OnHoverEnd();
    }

    public void RevertNormalColor()
    {
        // Restores the resting colour recorded in Setup.
        SetNormalColor(originalNormalColor);
    }

    public void SetNormalColor(Color c)
    {
        if (_colorEase != null)
            StopCoroutine(_colorEase);
        normalColor = c;
        // Applies at once, but only while animateColor is on.
        SetColorImmediately(normalColor);
    }

    public void SetColorImmediately(Color c)
    {
        if (!animateColor) return;

        if (_colorEase != null)
            StopCoroutine(_colorEase);

        if (_stm != null)
        {
            _stm.color = c;
            _stm.Rebuild();
        }
        else if (_mat != null && _mat.HasProperty("_Color"))
            _mat.color = c;
    }

    IEnumerator EaseColor(Color endColor, TorvaBexEasing.EaseType easeType)
    {
        Color startColor;
        // Starts from the current colour, so an interrupted ease continues from wherever the last
        // one stopped.
        if (_stm != null)
            startColor = _stm.color;
        else
            startColor = _mat.color;
        float timer = _easeTime;

        while (timer > 0)
        {
            // The blend factor rises from 0 toward 1 as timer counts down; with _easeTime 0.03 and
            // 0.01 s frames it steps 0, 0.33, 0.67, then the loop ends.
            Color currentColor = Color.Lerp(startColor, endColor, 1f - timer / _easeTime);

            if (_stm != null)
            {
                _stm.color = currentColor;
                _stm.Rebuild();
            }
            else
                _mat.color = currentColor;

            timer -= Time.deltaTime;
            yield return 0;
        }

        // The final write lands exactly on endColor, which the loop can stop short of.
        if (_stm != null)
        {
            _stm.color = endColor;
            _stm.Rebuild();
        }
        else
            _mat.color = endColor;
    }
}
