/*
 * Gives its object a ground shadow. Awake spawns a shadow quad from Resources under a shared
 * "Shadows" parent. Update places the quad under the object, grows it with height and fades it in
 * or out. The quad is destroyed along with this component. SetShadow and SetScale adjust the
 * shadow from outside, and the Debug buttons flip the global switch that Update checks.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class FakeShadow: MonoBehaviour {
    
    const float RENDERER_DISABLE_THRESHOLD = 0.01f;
    const float IOS_HEIGHT_MOD = 0.001f;

    private Transform shadowPlane;
    private bool shadowDisabled;
    private float shadowSizeModifier = 0.01f;
    private float shadowBaseSize = 1f;
    public float shadowScale = 1f;
    private float shadowAlphaLerpTime = 4;
    private bool _useIOSHeightMod = true;
    private Material shadowMat;
    private Renderer _renderer;
    private float lastTargetAlpha, currentAlpha;
    private FallState _fallState;
    
	void Awake() {
        _fallState = GetComponent<FallState>();
        GameObject temp = Utils.CreateObjectFromResources("FakeShadow", "FakeShadow");
        shadowPlane = temp.transform;
        shadowPlane.name = "shadow_" + gameObject.name;
        temp.layer = 14;
        _renderer = temp.GetComponent<Renderer>();
        shadowMat = _renderer.material;

        // The first shadow to wake creates the "Shadows" parent; later ones find it by name and
        // share it.
        if (GameObject.Find("Shadows") != null)
        {
            shadowPlane.parent = GameObject.Find("Shadows").transform;
        }
        else
        {
            GameObject g = new GameObject("Shadows");
            shadowPlane.parent = g.transform;
        }
    }

    public void RemoveShadow()
    {
        shadowPlane.gameObject.SetActive(false);
        Destroy(shadowPlane.gameObject);
        Destroy(this);
    }

    void OnDisable()
    {
        if (shadowPlane)
        {
            // Shrinking the quad to zero makes the shadow grow back from nothing through the scale
            // lerp when the object is enabled again.
            shadowPlane.localScale = Vector3.zero;
        }
    }

    void Update() {
        // Shadows run when they are enabled globally, or regardless of that for objects whose
        // FallState is not a detail object.
        if (Globals.enableShadows || (_fallState != null && !_fallState.detailObject))
        {
            float targetAlpha = 1f;
            Vector3 targetScale;

            if (shadowPlane != null)
            {
                targetAlpha = 1f;
                targetScale = shadowPlane.localScale;
            }
            else
            {
                targetScale = Vector3.zero;
                targetAlpha = 1f;
            }
            
            if (!shadowDisabled && shadowPlane != null)
            {
                shadowPlane.position = transform.position;
                shadowPlane.SetPositionY(0.0009847481f);

                // Size grows by 0.01 per unit of height, plus the base size times shadowScale: at
                // height 10 with shadowScale 1, 10 × 0.01 + 1 = 1.1.
                targetScale = new Vector3(1.0f, 1.0f, 1.0f) * Mathf.Abs(transform.position.y) * shadowSizeModifier;
                targetScale += new Vector3(shadowBaseSize, shadowBaseSize, shadowBaseSize) * shadowScale;

                // The shadow fades out when the object is more than 0.05 below the hole's height
                // or more than 32 above it.
                if (transform.position.y < (RM.holePos.y - 0.05f) || transform.position.y > RM.holePos.y + 32f)
                {
                    targetAlpha = 0;
                }
            }
            else
            {
                targetAlpha = 0;
            }

            if (shadowPlane != null)
            {
                shadowPlane.localScale = Vector3.Lerp(shadowPlane.localScale, targetScale, 35 * Time.deltaTime);
                // Alpha eases from the previous frame's value toward its target by a factor of 4 ×
                // deltaTime per frame. Below 0.01 the renderer is switched off.
                currentAlpha = Mathf.Lerp(lastTargetAlpha, targetAlpha, shadowAlphaLerpTime * Time.deltaTime);
                shadowMat.SetFloat("_Alpha", currentAlpha);
                _renderer.enabled = (currentAlpha > RENDERER_DISABLE_THRESHOLD);
                lastTargetAlpha = currentAlpha;
                _renderer.material = shadowMat;
            }
        }
        else if (shadowPlane != null && _renderer != null)
        {
            _renderer.enabled = false;
        }
    }

    [ButtonAttribute(ButtonSizes.Small)]
    public void DebugSetShadowsOn()
    {
        Globals.enableShadows = true;
    }

    [ButtonAttribute(ButtonSizes.Small)]
    public void DebugSetShadowsOff()
    {
        Globals.enableShadows = false;
    }

    public void SetScale(float newScale)
    {
        shadowScale = newScale;
    }

    void OnDestroy()
    {
        if (shadowPlane != null)
            Destroy(shadowPlane.gameObject);
    }

    public void SetShadow(bool enable)
    {
        shadowDisabled = !enable;
    }
}
