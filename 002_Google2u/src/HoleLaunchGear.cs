/*
 * Shows, hides and animates a crank machine that sits on the hole, and tints its indicator light
 * by whether a launch is possible. Start registers the instance in RM unless it is the vignette
 * copy, moves the holder under the hole's shake transform, and applies startActive without
 * animation. Each Update maps crank spin onto the rope's UV scroll, eases the light toward the
 * launch-ready colour once launch is unlocked, and turns the crank to face the camera; LateUpdate
 * then pins the crank to its attach point. Shake and the show/hide routine both write the holder's
 * local position, so the show/hide routine waits for a running shake to end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HoleLaunchGear : MonoBehaviour{
    public Transform holder;
    public Transform internalCrankHolder;
    public Transform crankRotator;
    public Transform crankAttachPoint;
    /// <summary>
    /// Local position of the attach point captured in Start; Update restores it every frame before
    /// adding the scale-based lift, so the offset never builds up across frames.
    /// </summary>
    Vector3 crankAttachStartPoint;
    public Transform crank;
    public Rigidbody crankRigidbody;
    public float crankSpinForce = 20.0f;
    public float camRotationOffset = 0.0f;
    public float crankAttachPointOffset = 0.0f;
    /// <summary>
    /// Local Y the holder sits at while hidden; the animated show starts from here and the animated
    /// hide ends here.
    /// </summary>
    private float _hiddenY = -5.0f;
    /// <summary>
    /// Time it takes either appear or disappear during intro and after using the ability.
    /// </summary>
    const float LAUNCH_GEAR_ANIM_TIME = 0.5f;
    public float scaleMod = 0.66f;
    public ScrollUVs scrollUVs;
    [HideInInspector]public ParticleSystem constructionSmokePuffs;
    /// <summary>
    /// Determines if the launch machine is shown or hidden initially.
    /// </summary>
    public bool startActive;
    /// <summary>
    /// Launch readiness from the previous frame, kept so the Tick and Type sounds play only on the
    /// frame the state flips.
    /// </summary>
    bool _wasActive;
    public Color canLaunchColor = Color.green;
    public Color cannotLaunchColor = Color.red;
    public bool launchGearForVignette;
    public SpringFloat colorSpring;
    public Renderer indicatorLightRenderer;
    Material _indicatorMat;
    float _angVel;
    /// <summary>
    /// Set while the crank spins, so the rope scroll is zeroed once, on the first still frame,
    /// rather than every idle frame.
    /// </summary>
    bool updateUVScroll;

    void Start () {
        if(!launchGearForVignette){
            RM.launchGear = this;
            if(RM.holeShake != null){
                holder.parent = RM.holeShake.transform;
                holder.localPosition = Vector3.zero;
                holder.localScale = Vector3.one;
                crankRotator.position = RM.holeShake.transform.position;
            }
        }

        crankAttachStartPoint = crankAttachPoint.localPosition;
        // Raises the angular speed cap well above Unity's default, so repeated SpinCrank impulses
        // keep adding speed.
        crankRigidbody.maxAngularVelocity = 2000;

        SetLaunchGear(startActive, false);
        // Reading .material gives this renderer its own material instance, so tinting the light
        // leaves other objects that share the material untouched.
        _indicatorMat = indicatorLightRenderer.material;

    }

    void Update () {
        _angVel = crankRigidbody.angularVelocity.magnitude;
        if(_angVel > 0){
            // The magnitude is never negative, so the negated rate always scrolls the rope the
            // same way, at a speed that rises with the spin.
            SetRopeUVAnimRate(-_angVel);
            updateUVScroll = true;
        }else if(updateUVScroll){
            SetRopeUVAnimRate(0);
            updateUVScroll = false;
        }

        if(RM.abilitiesManager.launchUnlocked){
            // Ready only when the top trigger reports a valid launch, the hole holds at least one
            // item and the camera is not moving.
            if(RM.holeTriggerTop.GetLaunchValid() && RM.holeContents.GetCount() > 0 && !RM.cameraManager.GetMoving()){
                if(!_wasActive){
                    AudioController.Play("Tick");
                }
                _wasActive = true;
                colorSpring.TargetValue = 1;
            }else{
                if(_wasActive){
                    AudioController.Play("Type");
                }
                _wasActive = false;
                colorSpring.TargetValue = 0;
            }
            colorSpring.Update();
            // The spring's value blends from the red (0) to the green (1) colour, so a flip in
            // readiness fades rather than snaps.
            Color c = Color.Lerp(cannotLaunchColor, canLaunchColor, colorSpring.CurrentValue);
            _indicatorMat.SetColor("_TintColor", c);
        }

        crankAttachPoint.localPosition = crankAttachStartPoint;
        // Lift is in world space and scales with the hole: an offset of 0.5 at hole scale 2 raises
        // the attach point by 1 unit.
        crankAttachPoint.Translate(Vector3.up * crankAttachPointOffset * RM.holeScale.GetScale(), Space.World);

        UpdateCrankRotation();
    }

    public void SetRopeUVAnimRate(float newRate){
        scrollUVs.uvAnimationRate = new Vector2(newRate, 0);
    }

    public void SpinCrank(){
        crankRigidbody.AddRelativeTorque(Vector3.up * crankSpinForce, ForceMode.VelocityChange);
        AudioController.Play("Totem Spin", 0.425f, 0, 0);
        Shake();
    }

    void LateUpdate(){
        // Runs after physics and Update, so the crank ends each frame at the attach point while
        // the rigidbody keeps only its spin.
        crank.position = crankAttachPoint.position;
        crankRigidbody.transform.localPosition = Vector3.zero;
    }

    void UpdateCrankRotation(){
        crankRotator.position = RM.holeShake.transform.position;
        Vector3 dirToCam = RM.mainCamera.transform.position;
        // Both points are flattened to y = 0, so the look rotation is a pure turn about the
        // vertical axis toward the camera.
        dirToCam.y = 0;
        Vector3 ropePos = crankRotator.transform.position;
        ropePos.y = 0;
        Vector3 targetDir = (dirToCam - ropePos);
        Quaternion look = Quaternion.LookRotation(targetDir);
        crankRotator.rotation = look;
        crankRotator.Rotate(Vector3.up * camRotationOffset);

        internalCrankHolder.rotation = look;
        internalCrankHolder.Rotate(Vector3.up * camRotationOffset);
    }

    bool isShaking;
    Coroutine currentShake;
    public float shakeTime = 0.6f;
    public float shakeFreq = 1.0f;
    public float shakeMag = 1.0f;

    public void Shake(){
        // Resets the holder first, so a shake cut short never leaves it off-centre.
        holder.localPosition = Vector3.zero;
        AudioController.Play("Frog Croak");
        if(isShaking){
            // Stopping the old routine skips its last line, so isShaking stays true and the new
            // routine carries on from there.
            StopCoroutine(currentShake);
        }
        currentShake = StartCoroutine(ShakeRoutine());
    }

    IEnumerator ShakeRoutine(){
        isShaking = true;
        float timer = shakeTime;
        float amt = 1.0f;
        while(timer > 0){
            // Amplitude falls linearly to zero: with shakeTime 0.6 and 0.3 s left, the bob is half
            // of shakeMag.
            amt = (timer / shakeTime);
            timer -= 1 * Time.deltaTime;

            holder.localPosition = Vector3.zero + Vector3.up * Mathf.Sin(Time.time * shakeFreq) * (shakeMag * amt);

            yield return 0;
        }

        isShaking = false;
    }

    public void SetLaunchGear(bool visible, bool animate){
        if(visible){
            
            // An animated show only runs while launch is still locked; afterwards a show request
            // just activates the objects. The crank's spin is cleared before it rises.
            if(animate && !RM.abilitiesManager.launchUnlocked){
                holder.localPosition = Vector3.up * _hiddenY;
                crankRigidbody.angularVelocity = Vector3.zero;
                StartCoroutine(SetLaunchGearRoutine(true));
                
            }else{
                if(!holder.gameObject.activeSelf){
                    holder.gameObject.SetActive(true);
                }

                if(!crank.gameObject.activeSelf){
                    crank.gameObject.SetActive(true);
                }
            }
        }else{
            // An animated hide only runs once launch is unlocked; otherwise the objects are
            // switched off at once.
            if(animate && RM.abilitiesManager.launchUnlocked){
                StartCoroutine(SetLaunchGearRoutine(false));

            }else{
                if(holder.gameObject.activeSelf){
                    holder.gameObject.SetActive(false);
                }

                if(crank.gameObject.activeSelf){
                    crank.gameObject.SetActive(false);
                }
            }
        }
    }

    IEnumerator SetLaunchGearRoutine(bool visible){
        holder.gameObject.SetActive(true);
        crank.gameObject.SetActive(true);

        // Waits out any shake, since both routines set the holder's local position.
        while(isShaking){
            yield return 0;
        }
        float timer = 0;

        Vector3 startPos = holder.localPosition;
        Vector3 targetPos = Vector3.zero;
        TorvaBexEasing.EaseType ease = TorvaBexEasing.EaseType.EaseOutExpo;

        if(!visible){
            ease = TorvaBexEasing.EaseType.EaseInExpo;
            targetPos = Vector3.up * _hiddenY;
        }

        while(timer <= LAUNCH_GEAR_ANIM_TIME){
            // Linear progress is eased before the lerp: at timer 0.25 the raw fraction is 0.5, and
            // EaseOutExpo moves most of the way early while EaseInExpo holds back until the end.
            holder.localPosition = Vector3.Lerp(startPos, targetPos, TorvaBexEasing.Ease(0, 1, timer / LAUNCH_GEAR_ANIM_TIME, ease));
            timer += 1 * Time.deltaTime;
            yield return 0;
        }

        // The loop can end a little short of the target, so the final position is set exactly.
        holder.localPosition = targetPos;    
        if(!visible){
            // Objects are switched off only after the hide has finished.
            holder.gameObject.SetActive(false);
            crank.gameObject.SetActive(false);
        }
    }


}
