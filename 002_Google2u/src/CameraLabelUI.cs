/*
 * Puts a clickable HUD label on top of a world object. It either spawns a prefab under the HUD
 * camera and projects the object's position onto it every frame, or, in canvas mode, uses its own
 * object. Clicks first trigger the linked ButtonToCam, then the onClick event, right away or after
 * invokeDelay seconds. Visibility is shown by scaling the label in or out. OnButtonToCamPressed
 * shows it, after a delay, only when the selected camera is the one given, and the force-disabled
 * flag makes SetVisible ignore every call.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class CameraLabelUI : MonoBehaviour
{
    public enum LabelType
    {
        Circle,
        Triangle,
        Text,
        Hold,
        Message,
        Deliver,
        Back
    }

    public LabelType type;

    public string labelText;

    public ButtonToCam buttonToCam;

    public float invokeDelay;

    public UnityEvent onClick;

    [Tooltip("For stuff that's always in canvas space")]
    public bool dontUseWorldSpace;

    private Transform labelWorldPos;

    private GameObject label;

    private UnityEngine.UI.Image img;

    private ButtonDeluxe button;

    private Vector3 _startScale;

    private SuperTextMesh _text;

    /// <summary>
    /// While true, SetVisible does nothing. It is set by ForceDisable, and by Setup when
    /// automaticallyFadeIn is false.
    /// </summary>
    private bool _forceDisabled;

    /// <summary>
    /// Local z for the label under the HUD camera, applied at creation and on every projection.
    /// </summary>
    private const float labelZ = 41f;

    /// <summary>
    /// DelayInvoke checks this each frame and fires onClick only while it is still set.
    /// </summary>
    private bool _delayingInvoke;

    public Camera visibleOnCamera;

    public bool startVisible;

    public bool automaticallyFadeIn = true;

    private bool _settingVisibleDelay;

    private string labelTextPrefix = "<w>";

    /// <summary>
    /// Starts true, so the first SetVisible(false) shrinks the label.
    /// </summary>
    private bool _visible = true;

    public float _delayBeforeFadeIn = 1f;

    /// <summary>
    /// Hides before raising the flag, because SetVisible returns early once the flag is set.
    /// </summary>
    public void ForceDisable()
    {
        this.SetVisible(false);
        this._forceDisabled = true;
    }

    public void ForceEnable()
    {
        this._forceDisabled = false;
    }

    /// <summary>
    /// Clears the flag first, so the following show is not ignored.
    /// </summary>
    public void ForceEnableAndSetVisible()
    {
        this.ForceEnable();
        this.SetVisible(true);
    }

    private void Start()
    {
        SceneManager.sceneLoaded += this.OnSceneLoaded;
        this.Setup();
    }

    private void Setup()
    {
        if (this.type == LabelType.Back) RM.backButton = this;
        // Upper-cased once here and reused in the spawned object's name and its text.
        this.labelText = this.labelText.ToUpper();
        if (!this.dontUseWorldSpace)
        {
            this.labelWorldPos = transform;
            var prefabName = "CameraLabelTextButton";
            // Text and Back fall through to the text prefab, and Hold shares the circle prefab.
            if (this.type == LabelType.Circle) prefabName = "CameraLabelCircleButton";
            else if (this.type == LabelType.Triangle) prefabName = "CameraLabelTriangleButton";
            else if (this.type == LabelType.Hold) prefabName = "CameraLabelCircleButton";
            else if (this.type == LabelType.Message) prefabName = "CameraLabelMessageButton";
            else if (this.type == LabelType.Deliver) prefabName = "CameraLabelDeliveryButton";
            this.label = Utils.CreateObjectFromResources(prefabName, prefabName + "_" + this.labelText);
            // The label is parented under the scene object named HUDCamera, and only z is fixed
            // now; Update sets x and y.
            this.label.transform.SetParent(GameObject.Find("HUDCamera").transform);
            var localPosition = this.label.transform.localPosition;
            localPosition.z = labelZ;
            this.label.transform.localPosition = localPosition;
        }
        else
        {
            // In canvas mode the label is this object itself, and Update never moves it.
            this.label = base.gameObject;
        }

        if (this.type == LabelType.Text)
        {
            this._text = this.label.GetComponentInChildren<SuperTextMesh>();
            this._text.text = this.labelTextPrefix + this.labelText;
        }

        this.button = this.label.GetComponent<ButtonDeluxe>();
        // The two listeners run in order, the camera switch first and then onClick, directly or
        // delayed.
        this.button.onTouch.AddListener(() =>
        {
            if (this.buttonToCam)
            {
                this.buttonToCam.Do();
            }
        });
        this.button.onTouch.AddListener(() =>
        {
            if (this.invokeDelay > 0f)
            {
                this.StartCoroutine(this.DelayInvoke(this.invokeDelay));
            }
            else
            {
                this.onClick.Invoke();
            }
        });
        if (!this.startVisible)
        {
            this.SetVisible(false);
        }

        this._startScale = this.label.transform.localScale;
        // This runs after the initial hide, so the label stays hidden and ignores SetVisible until
        // ForceEnable is called.
        if (!this.automaticallyFadeIn)
        {
            this._forceDisabled = true;
        }
    }

    /// <summary>
    /// Counts scaled time down frame by frame. A 0.5 second delay takes about 30 frames at 60 fps,
    /// and with Time.timeScale at 0 it never ends.
    /// </summary>
    private IEnumerator DelayInvoke(float delay)
    {
        this._delayingInvoke = true;
        var timer = delay;
        while (timer > 0f)
        {
            if (!this._delayingInvoke)
            {
                yield break;
            }

            timer -= Time.deltaTime * 1f;
            yield return 0;
        }

        if (this._delayingInvoke)
        {
            this.onClick.Invoke();
        }

        this._delayingInvoke = false;
        yield break;
    }

    /// <summary>
    /// The button component is enabled or disabled on every call, but the scale easing runs only
    /// when visibility actually changes.
    /// </summary>
    public void SetVisible(bool vis)
    {
        if (this._forceDisabled)
        {
            return;
        }

        if (this.button != null)
        {
            this.button.enabled = vis;
        }

        // Shrinks to zero in 0.1 seconds. Showing grows back to the stored scale with an
        // overshooting ease and refreshes the text.
        if (this._visible && !vis)
            TorvaBexEasing.EaseLocalScaleTo(this.label.transform, Vector3.zero, 0.1f,
                TorvaBexEasing.EaseType.EaseOutQuad);
        else if (!this._visible && vis)
        {
            TorvaBexEasing.EaseLocalScaleTo(this.label.transform, this._startScale, 0.1f,
                TorvaBexEasing.EaseType.EaseOutBack);
            if (this._text != null)
            {
                this._text.text = this.labelTextPrefix + this.labelText;
                this._text.Rebuild();
            }
        }

        this._visible = vis;
    }

    /// <summary>
    /// For the given camera, starts a delayed show unless the label is already visible or a show is
    /// pending. For any other camera, it cancels a pending show and hides at once.
    /// </summary>
    public void OnButtonToCamPressed(Camera cam)
    {
        if (cam == this.visibleOnCamera)
        {
            if (!this._visible && !this._settingVisibleDelay)
            {
                this.StartCoroutine(this.SetVisibleDelay(true, this._delayBeforeFadeIn));
            }
        }
        else
        {
            // Clearing the flag makes a running SetVisibleDelay stop on its next frame without
            // showing the label.
            this._settingVisibleDelay = false;
            this.SetVisible(false);
        }
    }

    private IEnumerator SetVisibleDelay(bool vis, float delay)
    {
        this._settingVisibleDelay = true;
        var timer = delay;
        while (timer > 0f)
        {
            if (!this._settingVisibleDelay)
            {
                yield break;
            }

            timer -= Time.deltaTime * 1f;
            yield return 0;
        }

        if (this._settingVisibleDelay)
        {
            this.SetVisible(vis);
        }

        this._settingVisibleDelay = false;
        yield break;
    }

    /// <summary>
    /// Maps viewport coordinates (0 to 1) to HUD local units around the centre. For example,
    /// viewport x 0.75 with orthographic size 5 and aspect 16/9 gives 0.25 × 10 × 1.78 ≈ 4.44.
    /// </summary>
    private void Update()
    {
        if (this._visible && !this.dontUseWorldSpace)
        {
            var labelPos = RM.mainCamera.WorldToViewportPoint(this.labelWorldPos.position);
            labelPos.x -= 0.5f;
            labelPos.y -= 0.5f;
            var hudHeight = RM.hudCamera.orthographicSize * 2f;
            labelPos.y *= hudHeight;
            labelPos.x *= hudHeight * RM.hudCamera.aspect;
            labelPos.z = labelZ;
            this.label.transform.localPosition = labelPos;
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, "selectCircleGizmo.psd");
    }

    /// <summary>
    /// Draws a half-transparent arrow from the camera this label belongs to.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        if (this.visibleOnCamera != null)
        {
            Gizmos.color = new Color(1f, 1f, 1f, 0.5f);
            Utils.DrawArrowLine(this.visibleOnCamera.transform.position, transform.position, 1f, 20f);
        }
    }

    private void OnSceneLoaded(Scene scn, LoadSceneMode mode)
    {
    }
}
