/*
 * Shows a small HUD panel previewing the current hole object through a dedicated render camera.
 * SetNewHoleObject moves the object onto the hole UI layer and sizes the orthographic camera to
 * fit it. Update keeps the camera's viewport rectangle centred on the panel and the camera 10
 * units behind the object. SetShowing eases the panel in or out, and every scene load hides it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class HoleContentsUI : MonoBehaviour {
    public GameObject holder;
    public Camera renderCam;
    public GameObject holeObj;

    private Coroutine holderEase;
    private Vector3 _holderStartPos;
    private Vector3 _hiddenPos;

    private float _camZoffset = 10;
    private bool _isShowing;

    public GameObject testNextObject;

    private float _objRenderSize;

    // Use this for initialization
    void Start () {
        SceneManager.sceneLoaded += OnSceneLoaded;

        RM.holeContentsUI = this;

        _holderStartPos = holder.transform.localPosition;

        _hiddenPos = _holderStartPos;
        // The hidden position is 2 units above the resting spot.
        _hiddenPos.y += 2;

        SetShowing(false);
    }

    void OnSceneLoaded(Scene scn, LoadSceneMode mode) {
        SetShowing(false);
    }

    // Update is called once per frame
    void Update () {
        UpdateRenderCam();

        if (DebugControls.Key(KeyCode.N)) {
            SetNewHoleObject(testNextObject, true);
        }
    }

    public void SetShowing (bool showing) {
        if (holderEase != null) {
            // Stopping the running ease first keeps a show and a hide from fighting over the
            // position.
            TorvaBexEasing.StopEase(holder.transform, holderEase);
        }

        // Reactivated before easing because a finished hide deactivates the holder.
        holder.SetActive(true);

        if (showing) {
            holderEase = TorvaBexEasing.EaseLocalPositionTo(holder.transform, _holderStartPos, .5f,
                                TorvaBexEasing.EaseType.EaseOutBack, null, false);
        }
        else {
            holderEase = TorvaBexEasing.EaseLocalPositionTo(holder.transform, _hiddenPos, .5f,
                                TorvaBexEasing.EaseType.EaseOutExpo,
                                () => {
                                    holder.SetActive(false);
                            }, false);
        }

        // The preview camera switches at once, so it vanishes at the start of a hide ease, not the
        // end.
        renderCam.enabled = showing;

        _isShowing = showing;
    }

    public bool GetIsShowing () {
        return _isShowing;
    }

    private void SetObjectLayer (int layer) {
        holeObj.layer = layer;
        // GetComponentsInChildren includes the root but skips inactive children, so those keep
        // their old layer.
        Transform[] ts = holeObj.GetComponentsInChildren<Transform>();
        foreach (var child in ts) {
            child.gameObject.layer = layer;
        }
    }

    public void SetNewHoleObject (GameObject newHoleObj, bool goingIn) {
        if(newHoleObj == null) {
            if(holeObj != null) {
                // The outgoing object is put back on layer 0, whatever layer it had before.
                SetObjectLayer(0);
            }
            holeObj = null;
            return;
        }

        if(holeObj != null) {
            SetObjectLayer(0);
        }

        Debug.Log("Setting new holeUI object: " + newHoleObj.name);

        holeObj = newHoleObj;
        SetObjectLayer(Globals.holeUILayer);

        FallState fs = holeObj.GetComponent<FallState>();

        Renderer rend = holeObj.GetComponent<Renderer>();
        // Requires a FallState on the new object; a positive override size wins over measured
        // bounds.
        if(fs.overrideHoleUISize > 0) {
            Debug.Log("Override ui size: " + fs.overrideHoleUISize);
            renderCam.orthographicSize = fs.overrideHoleUISize;
        }
        else if (rend == null) {
            Renderer[] rends = holeObj.GetComponentsInChildren<Renderer>();
            float size = 0;
            foreach (var childRend in rends) {
                // Uses each renderer's bounds diagonal; for example, a size of (3, 4, 0) gives 5
                // and an orthographic size of about 1.67.
                float ms = childRend.bounds.size.magnitude;
                if (ms > size) {
                    size = ms;
                }
            }

            _objRenderSize = size;
            renderCam.orthographicSize = _objRenderSize / 3;
        }
        else {
            _objRenderSize = rend.bounds.size.magnitude;
            renderCam.orthographicSize = _objRenderSize / 3;
        }
    }

    void UpdateRenderCam () {
        Vector3 spt = RM.hudCamera.WorldToViewportPoint(holder.transform.position);
        float rectScale = .15f;
        float rectScaleX = .15f;
        // Builds a 0.15 by 0.15 viewport rect centred on the panel; a panel at viewport (0.5, 0.8)
        // gives a rect starting at (0.425, 0.725).
        Rect r = new Rect(spt.x - (rectScaleX * .5f), spt.y - (rectScale * .5f), rectScaleX, rectScale);

        renderCam.rect = r;

        if(holeObj != null) {
            renderCam.transform.position = holeObj.transform.position + (Vector3.back * _camZoffset);
        }
    }
}
