/*
 * Represents one actor in one context in the scene, owning the character object that the manager
 * toggles, a head-look component and a private camera rig built in Awake. Each frame, Update
 * places the rig behind the character using the offset fields, nudges it by cursor position and
 * aims it at the head or body. DoBTC hands that pose to ButtonToCam, choosing a cut or an ease
 * from the force-cut flags, whether the character was introduced, and the facing direction. The
 * speaker methods retag the head, and other characters' head-look seeks the "character" tag.
 */
using UnityEngine;
using CamMoveType = ButtonToCam.CamMoveType;

public class OS1DialogCharacter : MonoBehaviour
{


    public OS1DialogActor associatedActor;
    public GameObject character;
    /// <summary>
    /// Compared with the manager's current context for this actor; only a match is shown, speaks or
    /// accepts look targets.
    /// </summary>
    public string context = "DEFAULT";

    /// <summary>
    /// Read by the manager to place the dialog box's offscreen-talker arrow; Default hides it.
    /// </summary>
    public enum ScreenType { Default, OffscreenLeft, OffscreenRight}

    ButtonToCam _btc;

    // This defines the ideal camera position, which moves around a bit based on offsets, and eases into position.
    [HideInInspector]
    public Vector3 cameraPos;

    Transform camTransform;
    Camera cam;


    const float CAM_FOV = 21f; // The field of view of this character's camera. Keep it the same for all cameras, because it blends awful when it's different.
    const float EASE_SPEED = 10f; // The speed at which the camera eases to this one's position.

    /// <summary>
    /// Slower ease used the first time the camera moves to this character.
    /// </summary>
    const float EASE_SPEED_INTRODUCTION = 8f;

    /// <summary>
    /// Base distance behind the character and height above it for the camera, before the
    /// per-character offsets are added.
    /// </summary>
    const float CAM_DIST = 16f;
    const float CAM_Y_OFFSET = 4.1f;

    /// <summary>
    /// Look height added to the head joint; CAM_TARGET_Y_OFFSET applies to the character's position
    /// instead when there is no head-look.
    /// </summary>
    const float CAM_TARGET_Y_NECK_OFFSET = -0.9f;
    const float CAM_TARGET_Y_OFFSET = -0.2f;

    [Sirenix.OdinInspector.BoxGroup("Camera Options")]
    public float camDistOffset;

    [Sirenix.OdinInspector.BoxGroup("Camera Options")]
    public float camHeightOffset;

    [Sirenix.OdinInspector.BoxGroup("Camera Options")]
    public float camXOffset;

    [Sirenix.OdinInspector.BoxGroup("Camera Options")]
    public float camRotationOffset;

    [Sirenix.OdinInspector.BoxGroup("Camera Options")]
    public float camTargetYOffset;

    [Sirenix.OdinInspector.BoxGroup("Camera Options")]
    public float camFOVoffset;

    [Sirenix.OdinInspector.BoxGroup("Camera Options")]
    public bool forceCameraCut;

    [Sirenix.OdinInspector.BoxGroup("Camera Options")]
    public ScreenType _screenType;

    public bool customizeCamera;

    HeadLookAt _headLookAt;

    const float RANDOM_CAM_POS = 1.5f;

    //used to move camera based mouse position
    const float _mouseOffsetFactor = 1f;

    //If false, it means that this character has not been introduced yet. Don't move the camera fast.
    bool _wasCharacterIntroduced;

    bool _offsetCamWithMousePos = true;

    Animator animator;

    [Sirenix.OdinInspector.ShowIf("customizeCamera", true)]
    [Sirenix.OdinInspector.BoxGroup("Additional Customization")]
    public Vector2 customCameraBounds = new Vector2(4, 150000);

    [Sirenix.OdinInspector.ShowIf("customizeCamera", true)]
    [Sirenix.OdinInspector.BoxGroup("Additional Customization")]
    public float customEaseSpeed = EASE_SPEED;

    private void Awake()
    {
        this.Setup();
    }


    public float GetCameraDist()
    {
        return CAM_DIST;
    }


    void Setup() {
        _headLookAt = gameObject.GetComponentInChildren<HeadLookAt>();
        if(_headLookAt)
        {
            _headLookAt.lookAtHole = false;
            // Each character gets a random head turn speed between 4.5 and 8.
            _headLookAt.lookSpeed = Random.Range(4.5f, 8.0f);
        }

        this.SetHeadLookAt(true);

        //camera and camera stuff
        camTransform = new GameObject (name + "Cam").transform;
        // The rig is parented to the character so it moves along with it. Its Camera stays
        // disabled and only supplies a pose and field of view to ButtonToCam.
        camTransform.parent = transform;
        cam = camTransform.gameObject.AddComponent<Camera> ();
        cam.enabled = false; // not actually used

        cam.fieldOfView = CAM_FOV;


        // Makeshift personalized cinemachine!!! aka hacking my poo poo together.
        _btc = camTransform.gameObject.AddComponent<ButtonToCam> ();
        camTransform.gameObject.tag = "alwaysmoving";
        _btc.type = CamMoveType.ease;
        _btc.silentCameraMove = true;
        _btc.cam = cam;

        if (customizeCamera)
        {
            cam.nearClipPlane = customCameraBounds.x;
            cam.farClipPlane = customCameraBounds.y;
            _btc.easeSpeed = customEaseSpeed;
        }
        else
        {
            cam.farClipPlane = 150000;
            cam.nearClipPlane = 4;
            _btc.easeSpeed = EASE_SPEED;
        }

        UpdateCameraPos ();

        CamLookTarget ct = cam.gameObject.AddComponent<CamLookTarget>();
        ct.dist = CAM_DIST;

        if (character != null) {
            Animator anim = character.GetComponent<Animator>();
            if (anim)
            {
                animator = anim;
            }
        }


    }

    void SetHeadLookAt(bool lookAtSpeaker)
    {
        if (!_headLookAt)
        {
            return;
        }

        if(lookAtSpeaker)
        {
            // When looking at the speaker, the head seeks objects tagged "character" within 50
            // units; otherwise it has no tags and zero range.
            this._headLookAt.lookAtTags = new string[] {"character"};
            this._headLookAt.maxTagLookDist = 50;
        }
        else
        {
            this._headLookAt.lookAtTags = new string[0];
            this._headLookAt.maxTagLookDist = 0;
        }
    }

    void UpdateCameraPos() {
        Vector3 offset = transform.forward;
        offset = Quaternion.Euler(0, this.camRotationOffset, 0) * offset;
        // For example, facing +z with zero offsets, cameraPos is the position moved 16 back along
        // z and then 4.1 up. camRotationOffset first swings that direction around the y axis.
        cameraPos = transform.position + offset * (-CAM_DIST - this.camDistOffset);
        cameraPos.y += CAM_Y_OFFSET + this.camHeightOffset;

        if(this.cam)
        {
            this.cam.fieldOfView = CAM_FOV + this.camFOVoffset;
        }
    }

    public void DoBTC() {
        UpdateCameraPos ();

        // A cut is forced by this character or by the flag left from the last shot. The flag is
        // then set to this character's own value, so a forcing character makes the next shot cut
        // too and a non-forcing one clears it.
        if (forceCameraCut || RM.os1CharacterManager.GetForceCut()) {
            RM.os1CharacterManager.SetForceCut (this.forceCameraCut);
            this._btc.type = CamMoveType.cut;
        }
        else if (this._wasCharacterIntroduced) {

            // A dot of zero or less means the rig faces 90 degrees or more away from the main
            // camera, and in that case it cuts instead of easing.
            var dot = Vector3.Dot (_btc.cam.transform.forward, RM.mainCamera.transform.forward);
            if (dot <= 0) {
                this._btc.type = CamMoveType.cut;
            } else {
                this._btc.easeSpeed = this.customizeCamera ? this.customEaseSpeed : EASE_SPEED;
                this._btc.type = CamMoveType.ease;
            }
        } else {
            // The first visit eases at the slower introduction speed unless customized, and plays
            // the camera whip sound.
            this._btc.easeSpeed = this.customizeCamera ? this.customEaseSpeed : EASE_SPEED_INTRODUCTION;
            this._btc.type = CamMoveType.ease;
            AudioController.Play("Camera Whip");
        }

        this._wasCharacterIntroduced = true;
        this._btc.Do();
    }

    void Update () {
        UpdateCameraPos();
        this.camTransform.position = cameraPos;
        if (Application.isPlaying)
        {
            if (this._offsetCamWithMousePos)
            {
                // The normalized cursor is clamped to length 1 and shifted by 0.5 so the screen
                // centre is zero. Each axis is reshaped by an in-out quad between -0.5 and 0.5, y
                // is cut to two thirds, and the result moves the rig in its own local space.
                Vector3 offset = Vector3.ClampMagnitude(RM.raycast.GetNormalizedCursorPosition(), 1) - new Vector3(0.5f, 0.5f, 0);
                offset.x = TorvaBexEasing.EaseInOutQuad(-0.5f, 0.5f, Mathf.InverseLerp(-0.5f, 0.5f, offset.x));
                offset.y = TorvaBexEasing.EaseInOutQuad(-0.5f, 0.5f, Mathf.InverseLerp(-0.5f, 0.5f, offset.y));
                offset.y *= 0.66f;
                offset *= _mouseOffsetFactor;
                this.camTransform.Translate(offset, Space.Self);
                cameraPos = this.camTransform.localPosition;
            }

          camTransform.LookAt (GetCameraLookPosition () + this.camTransform.right * this.camXOffset, Vector3.up);
        }
        else
        {
            camTransform.LookAt (GetCameraLookPosition () + this.camTransform.right * this.camXOffset, Vector3.up);
        }
    }

    Vector3 GetCameraLookPosition() {

        // In the editor, Awake has not run, so the head-look reference is looked up on demand.
        if (!Application.isPlaying && !_headLookAt) {
            _headLookAt = gameObject.GetComponentInChildren<HeadLookAt>();
        }

        Vector3 camLookPos;
        if (!_headLookAt) {
            camLookPos = this.gameObject.transform.position + Vector3.up * (CAM_TARGET_Y_OFFSET + this.camTargetYOffset);
        } else {
            camLookPos = _headLookAt.headJoint.position + Vector3.up * (CAM_TARGET_Y_NECK_OFFSET + this.camTargetYOffset);
        }
        return camLookPos;
    }


    public bool TryShowActor(OS1DialogActor actor, string newContext)
    {
        this.TrySetSpeaker(actor, newContext);
        // Speaker tagging runs on every character first. Only the matching character in the
        // current context moves the camera, and only when the camera is not under manual control,
        // and returns true.
        if (actor == this.associatedActor && this.context == newContext)
        {
            if(!RM.os1DialogSystem.GetIsUsingManualCameraControl())
            {
                this.DoBTC();
            }
            return true;
        }
        else
        {
            this.SetHeadLookAt(true);
            this.SetTag("Untagged");
        }
        return false;
    }

    void SetTag(string newTag)
    {
        if (_headLookAt)
        {
            // The tag goes on the head joint when there is head-look, otherwise on the character
            // object.
            _headLookAt.headJoint.gameObject.tag = newTag;
        }
        else
        {
            this.character.tag = newTag;
        }
    }

    public void TrySetSpeaker(OS1DialogActor actor, string newContext)
    {
        if (actor == this.associatedActor && this.context == newContext)
        {
           this.SetHeadLookAt(false);
           this.SetTag("character");
        }
        else
        {
           this.SetHeadLookAt(true);
           this.SetTag("Untagged");
        }
    }

    public void TrySetSpeakerOther(OS1DialogActor actor, string newContext)
    {
        // Turns head-look back on for the looking actor's character without changing its tag.
        if (actor == this.associatedActor && this.context == newContext)
        {
            this.SetHeadLookAt(true);
            Debug.Log("Try set speaker other: " + actor.name + ", " + newContext);
        }
    }

    public void TrySetLookTarget(OS1CharacterLookTarget target, string newContext)
    {
        if (_headLookAt && this.context == newContext)
        {
            this._headLookAt.SetCharacterLookTarget(target);
        }
    }

    public void TryClearLookTarget(string newContext)
    {
        if(this.context == newContext && _headLookAt)
        {
            this._headLookAt.SetCharacterLookTarget(null);
        }
    }

    public void PlayAnimation(string animationName)
    {
        // Requires the Animator found on the character object in Setup.
        this.animator.Play(animationName);
    }

    void OnDrawGizmosSelected () {
        if (!Application.isPlaying) {
            // In the editor the camera position is recomputed so offset edits show at once in the
            // gizmo.
            UpdateCameraPos ();
        }

        //character

        if (this.associatedActor != null) {
            Gizmos.color = this.associatedActor.color;
        }

        if (this.character != null) {
            Utils.DrawArrowLine (cameraPos, GetCameraLookPosition(), 0.25f, 20);
            Gizmos.DrawWireSphere(cameraPos, 0.05f);
        }
    }

    /// <summary>
    /// For example, actor "Guard" in context "NIGHT" gives "Character_Guard_NIGHT"; the DEFAULT
    /// context adds no suffix.
    /// </summary>
    public void UpdateName() {
        string name = "Character_";
        if (this.associatedActor != null)
        {
            name += this.associatedActor.name;
        }
        if(this.context != "DEFAULT")
        {
            name += "_" + this.context;
        }
        this.gameObject.name = name;
    }

    public void SetBTCToCut()
    {
        // Marks the character as introduced, so a later DoBTC never uses the introduction ease or
        // sound.
        this._wasCharacterIntroduced = true;
        this._btc.type = CamMoveType.cut;
    }
    public void SetBTCToEase()
    {
        this._btc.type = CamMoveType.ease;
    }

}
