/*
 * Squashes an object and lets it spring back with a sound when clicked through a collider or
 * pressed through the UI event system. Awake records the resting scale that every honk returns to.
 * Reset, run by the editor when the component is added, gives non-UI objects a trigger BoxCollider
 * sized to their renderers so they can be clicked.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Honker : MonoBehaviour, IPointerDownHandler
{
    private const float LowScale = 0.8f;

    private const TorvaBexEasing.EaseType ScaleEasing = TorvaBexEasing.EaseType.EaseOutBack;

    public string soundName = "Pop";

    public Vector3 squashRatio = new Vector3(1.2f, 0.8f, 1.2f);

    private Vector3 _startScale;

    private Coroutine _scaleCoroutine;

    public void Awake()
    {
        this._startScale = this.transform.localScale;

        // Objects on layer 0 or 15 are moved to layer 11; other layers stay as set.
        if (this.gameObject.layer == 0 || this.gameObject.layer == 15)
        {
            this.gameObject.SetLayer(11);
        }
    }

    public void OnMouseDown()
    {
        this.Honk();
    }

    public void Honk()
    {
        // Stopping the running ease first keeps two scale eases from fighting over the transform.
        if (this._scaleCoroutine != null)
        {
            TorvaBexEasing.StopEase(this.transform, this._scaleCoroutine);
        }

        // The squash is computed from _startScale, not the current scale, so rapid honks don't
        // compound; a start of (1,1,1) with the default ratio gives (1.2,0.8,1.2).
        var end = this._startScale;
        end.x *= this.squashRatio.x;
        end.z *= this.squashRatio.z;
        end.y *= this.squashRatio.y;

        this._scaleCoroutine = TorvaBexEasing.EaseLocalScale(
            this.transform,
            end,
            this._startScale,
            0.35f,
            ScaleEasing);

        AudioController.Play(this.soundName);
    }

    #region ACTUALLY THIS THING BUTTON

    public void OnPointerDown(PointerEventData ped)
    {
        this.OnMouseDown();
    }

    private void Reset()
    {
        // UI elements get OnPointerDown instead, and an existing collider is kept as is.
        if (this.gameObject.GetComponent<RectTransform>() != null)
        {
            return;
        }

        if (this.GetComponent<Collider>() != null)
        {
            return;
        }

        var bc = this.gameObject.AddComponent<BoxCollider>();
        bc.isTrigger = true;

        // boundsSet stays true until a renderer's bounds seed the box; if it is still true, the
        // collider keeps its default center and size.
        var boundsSet = true;
        var bounds = new Bounds(
            this.transform.position,
            Vector3.one); // don't really need size pre-init
        var childRendererArray = this.GetComponentsInChildren<Renderer>();

        if (childRendererArray.Length > 0)
        {
            bounds = new Bounds(
                childRendererArray[0].bounds.center,
                childRendererArray[0].bounds.size);
            boundsSet = false;

            for (var i = 1; i < childRendererArray.Length; i++)
            {
                bounds.Encapsulate(childRendererArray[i].bounds);
            }
        }

        var childSkinnedRendererArray = this.GetComponentsInChildren<SkinnedMeshRenderer>();

        if (childSkinnedRendererArray.Length > 0)
        {
            if (boundsSet)
            {
                bounds = new Bounds(
                    childSkinnedRendererArray[0].bounds.center,
                    childSkinnedRendererArray[0].bounds.size);
                boundsSet = false;
            }

            for (var i = 0; i < childSkinnedRendererArray.Length; i++)
            {
                bounds.Encapsulate(childSkinnedRendererArray[i].bounds);
            }
        }

        if (!boundsSet)
        {
            // Collider center and size are in local space, so the world-space bounds are converted
            // through this transform.
            bc.center = this.transform.InverseTransformPoint(bounds.center);
            bc.size = this.transform.InverseTransformVector(bounds.size);
        }
    }
    #endregion
}
