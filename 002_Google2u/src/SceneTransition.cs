/*
 * Plays screen transitions of two kinds: a glaze, where ten strips sweep down the screen, and a
 * fade passed on to the screen fade. In starts progress t at 0 and Out starts it at 1. Update
 * moves t by delta time over the current duration and drives the strips or the fade from it. On
 * the frame after t leaves 0..1, it runs onFinish once and stops. Start builds the strips once and
 * parks them above the screen.
 */
using UnityEngine;
using System;

public class SceneTransition : MonoBehaviour {
    private TransitionType type;
    private bool transitioning;
    private GameObject stripTemplate;
    private GameObject holder;
    private GameObject[] strips;
    private float[] offsets;

    private const int numStrips = 10;
    private const float stripWidth = 2;

    private float startY = 2;
    private float endY = -10;
    private float currentY;
    public float time = 2f;
    public float cloudTime = 1f;
    public float glazeTime = 3f;
    public float fadeTime = 1f;
    private float t;
    public AnimationCurve curve;
    public AnimationCurve curveOut;
    public Action onFinish;

    private float maxOffset = 2;
    private bool goingIn = true;

    void Start () {
        RM.sceneTransition = this;
        if (stripTemplate == null) {
            // The template is loaded only when none is set, and it is deactivated after being
            // cloned.
            stripTemplate = Utils.CreateObjectFromResources("transitionStrip", "strip", transform);
        }

        holder = new GameObject("stipHolder");
        holder.transform.parent = transform;
        holder.transform.localPosition = new Vector3(0f, -3.485885f, -27.81f);

        CreateNewStrips();

        // Padding by three times maxOffset keeps every strip off screen at both ends: with
        // maxOffset 2, startY becomes 8 and endY becomes -16, and the largest scaled offset at t =
        // 1 is 2 × 3 = 6.
        startY += (maxOffset * 2) + maxOffset;
        endY -= (maxOffset * 2) + maxOffset;

        SetStripsY(startY);
    }

	void Update () {
	    if(transitioning) {
            // t may overshoot 0..1 by one step before the finish branch runs on the next frame.
            if (t <= 1 && t >= 0) {
                if (goingIn) {
                    t += Time.deltaTime / time;
                }
                else {
                    t -= Time.deltaTime / time;
                }
                transitioning = true;
            }
            else {
                if(onFinish != null) {
                    onFinish();
                    onFinish = null;
                }
                transitioning = false;
            }

            if(type == TransitionType.glaze) {
                AnimationCurve ourCurve = curve;
                if (!goingIn) {
                    ourCurve = curveOut;
                }

                currentY = Mathf.Lerp(startY, endY, ourCurve.Evaluate(t));
                SetStripsY(currentY);
            }
            else if (type == TransitionType.fade) {
                RM.screenFade.UpdateFade(t);
            }
	    }
	}

    private void CreateNewStrips () {
        strips = new GameObject[numStrips];
        offsets = new float[numStrips];

        // Indices -5..4 place the strips at x = -9, -7, … 9, two units apart, stored in slots
        // 0..9.
        for (int i = -5; i < 5; i++) {
            GameObject newStip = GameObject.Instantiate(stripTemplate);
            newStip.transform.parent = holder.transform;
            newStip.transform.localPosition = new Vector3((i * 2f) + 1, startY, 0);
            int si = i + 5;
            strips[si] = newStip;
        }

        stripTemplate.SetActive(false);
    }

    private void CreateNewOffsets () {
        for (int i = 0; i < numStrips; i++) {
            offsets[i] = UnityEngine.Random.Range(-maxOffset, maxOffset);
        }
    }

    private void RandomizeStripsRotation () {
        // Each run tilts the whole row of strips by a random angle between -22 and 22 degrees.
        holder.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, UnityEngine.Random.Range(-22f, 22f)));
    }

    private void ResetStrips () {
        holder.transform.localRotation = Quaternion.identity;

        for (int i = 0; i < numStrips; i++) {
            offsets[i] = 0;
        }
    }

    private void SetStripsY (float y) {
        for (int i = 0; i < numStrips; i++) {
            Vector3 pos = strips[i].transform.localPosition;
            // Each offset grows with progress: at t = 0 it counts once, and at t = 1 three times.
            pos.y = y + offsets[i] + (offsets[i] *(t*2));
            strips[i].transform.localPosition = pos;
        }
    }

    public void In (TransitionType transitionType, Action onInFinish = null) {
        type = transitionType;

        t = 0;
        goingIn = true;
        CreateNewOffsets();
        RandomizeStripsRotation();
        transitioning = true;

        onFinish = onInFinish;
        if(type == TransitionType.glaze) {
            AudioController.Play("Glaze");
            time = glazeTime;
        } else if(type == TransitionType.fade) {
            time = fadeTime;
        }
    }

    public void Out () {
        t = 1f;
        goingIn = false;
        CreateNewOffsets();
        RandomizeStripsRotation();
        transitioning = true;

        // A fade keeps the duration set by the last In.
        if (type == TransitionType.glaze) {
            time = glazeTime;
        }
    }
}
