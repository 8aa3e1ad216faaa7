/*
 * Draws a custom in-game cursor in place of the system one, using this object's camera. Each
 * frame, Update places the cursor holder at the last touch position. It picks which of five icon
 * renderers to show, from a hotspot under the pointer or from game state when none is hit. It also
 * eases a press scale and stretches the holder along its motion with a spring. All icon switching
 * goes through SetCursor, which hides every cached renderer before enabling at most one, so Start
 * must have filled the renderer cache first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CursorManager : MonoBehaviour {
    private Camera cam;
    public Transform cursorHolder;
    public Transform cursorSquishHolder;
    public Transform cursorNormal;
    public Transform cursorAction;
    public Transform cursorCamera;
    public Transform cursorKey;
    public Transform cursorHole;

    public LayerMask mask;
    public SpringVector3 squishSpring;
    public float squishIntensity = 75;

    private float originalScale;
    private float cursorScaleMod = 1;
    Vector3 lastPos;

    /// <summary>
    /// Maps each icon transform to its Renderer, filled once in Start so HideAll and Show avoid
    /// per-frame GetComponent calls; a transform missing from it makes a lookup throw.
    /// </summary>
    private Dictionary<Transform,Renderer> _rDict = new Dictionary<Transform,Renderer>();

    void Start () {
        RM.cursorManager = this;
        cam = GetComponent<Camera>();
        originalScale = cursorHolder.localScale.x;
        squishSpring.CurrentPos = Vector3.zero;

        // Dictionary.Add throws if two icon fields point at the same transform, so each must be
        // distinct.
        _rDict.Add(cursorNormal,cursorNormal.GetComponent<Renderer>());
        _rDict.Add(cursorAction,cursorAction.GetComponent<Renderer>());
        _rDict.Add(cursorCamera,cursorCamera.GetComponent<Renderer>());
        _rDict.Add(cursorKey,cursorKey.GetComponent<Renderer>());
        _rDict.Add(cursorHole,cursorHole.GetComponent<Renderer>());
    }

    void Update () {
        // Converted through this component's own camera rather than the main camera, then pushed 2
        // units along world z.
        cursorHolder.position = cam.ScreenToWorldPoint(RM.raycast.GetLastTouchPosition());
        Vector3 pp = cursorHolder.position;
        pp.z += 2f;
        cursorHolder.position = pp;

        if(RM.raycast == null || !RM.raycast.dragMode) {
            RaycastMouse();
        }
        else {
            SetCursor(CursorType.Normal);
        }

        // While a touch is held, the press scale eases toward 0.9 instead of 1.
        if(RM.raycast.GetLastTouchType() == HolePositionRaycast.TouchType.Hold) {
            SetScale(0.9f);
        }
        else {
            SetScale(1f);
        }

        UpdateSquish();

        Cursor.visible = false;
    }

    public void UpdateSquish () {
        // Stepping the spring before giving it the new target makes its velocity reflect the
        // previous frame's movement.
        squishSpring.Update();
        // Divided by unscaled time so the squish still works when the time scale is zero.
        Vector3 vel = (cursorHolder.position - lastPos) / Time.unscaledDeltaTime;
        squishSpring.TargetValue = cursorHolder.position;
        float xVelAbs = Mathf.Abs(squishSpring.CurrentVelocity.x);
        float yVelAbs = Mathf.Abs(squishSpring.CurrentVelocity.y);
        // Example: spring velocity (150, 0) with intensity 75 gives s = 2, so x shrinks by 1 and y
        // grows by 2 around originalScale, before the press scale multiplies both.
        float s = (yVelAbs + xVelAbs) / squishIntensity;
        float x = (s / -2f + originalScale) * cursorScaleMod;
        float y = (s + originalScale) * cursorScaleMod;

        Quaternion r = cursorHolder.localRotation;
        // A zero velocity keeps the last rotation, since there is no direction for the holder's up
        // axis to follow.
        if(vel != Vector3.zero) {
            r = Quaternion.LookRotation(cursorHolder.forward, vel);
        }

        cursorHolder.localRotation = r;
        cursorHolder.localScale = new Vector3(x, y, 1);
        // Resets the inner holder to world identity so the icon stays upright while the outer
        // holder rotates and scales.
        cursorSquishHolder.rotation = Quaternion.identity;
        lastPos = cursorHolder.position;
    }

    private bool RaycastMouse() {
        Ray ray = RM.mainCamera.ScreenPointToRay(RM.raycast.GetLastTouchPosition());
        Ray ray2 = cam.ScreenPointToRay(RM.raycast.GetLastTouchPosition());
        RaycastHit hit;

        // The ray from this camera is tried first, and the main camera ray is cast only if it
        // misses; both are limited to 500 units and to mask.
        if (Physics.Raycast(ray2, out hit, 500, mask) || Physics.Raycast(ray, out hit, 500, mask)) {
            // Only hits on layers 11, 15 or 17 may use a CursorHotspot; every other outcome falls
            // back to GetHoleCursorType, given true when a hole scale exists and is nonzero.
            if(hit.collider.gameObject.layer == 11 || hit.collider.gameObject.layer == 15 || hit.collider.gameObject.layer == 17) {
                CursorHotspot ch = hit.collider.GetComponent<CursorHotspot>();
                if(ch != null) {
                    SetCursor(ch.type);
                    return true;
                }
                else {
                    SetCursor(GetHoleCursorType(RM.holeScale != null ? RM.holeScale.GetScale() != 0 : false));
                }
            }
            else {
                SetCursor(GetHoleCursorType(RM.holeScale != null ? RM.holeScale.GetScale() != 0 : false));
            }
        }
        else {
            SetCursor(GetHoleCursorType(RM.holeScale != null ? RM.holeScale.GetScale() != 0 : false));
        }

        return false;
    }

    private bool GetCursorBasedControlScheme() {
        return RM.raycast.scheme == HolePositionRaycast.ControlScheme.Mouse || RM.raycast.scheme == HolePositionRaycast.ControlScheme.PhoneSpoofWithMouse || RM.raycast.scheme == HolePositionRaycast.ControlScheme.TabletSpoofWithMouse;
    }

    private CursorType GetHoleCursorType(bool isHole) {
        // During a fade or scene load the cursor is hidden, unless the pause menu is open.
        if(RM.screenFade.GetIsFading() || RM.sceneManager.GetIsLoadingScene()) {
            if (!RM.pauseMenu.GetIsPaused()) {
                return CursorType.Hidden;
            }
        }

        if (isHole && !RM.pauseMenu.GetIsPaused() && !RM.os1DialogSystem.GetIsDialogSystemRunning() && !RM.os1popup.GetIsShowing()) {
            // With a hole present and no menu, dialog or popup open, the cursor shows only for
            // mouse-based schemes or while hole movement is disabled, and never during a cutscene.
            if(GetCursorBasedControlScheme() || RM.holeMovement.GetDisableMovement()) {
                if(!GameCutscene.isPlaying) {
                    return CursorType.Normal;
                }
            }

            return CursorType.Hidden;
        }
        else {
            return CursorType.Normal;
        }
    }

    void SetScale (float scale) {
        // A factor of 25 × delta time is about 0.42 at 60 fps; above 0.04 seconds per frame it
        // exceeds 1 and Lerp clamps, snapping straight to the target.
        cursorScaleMod = Mathf.Lerp(cursorScaleMod, scale, 25f * Time.unscaledDeltaTime);
    }

    public void SetCursor (CursorType type) {
        HideAll();

        // In record mode with the cursor disabled, every icon stays hidden; Hidden or any type not
        // listed below also leaves all icons off.
        if (Globals.recordMode && Globals.disableCursor) {
            return;
        }

        if(type == CursorType.Normal) {
            Show(cursorNormal);
        }
        else if(type == CursorType.Action) {
            Show(cursorAction);
        }
        else if (type == CursorType.Camera) {
            Show(cursorCamera);
        }
        else if (type == CursorType.Key) {
            Show(cursorKey);
        }
        else if (type == CursorType.Hole) {
            Show(cursorHole);
        }
    }

    void HideAll () {
        _rDict[cursorNormal].enabled = false;
        _rDict[cursorCamera].enabled = false;
        _rDict[cursorAction].enabled = false;
        _rDict[cursorKey].enabled = false;
        _rDict[cursorHole].enabled = false;
    }

    void Show (Transform t) {
        _rDict[t].enabled = true;
    }
}
