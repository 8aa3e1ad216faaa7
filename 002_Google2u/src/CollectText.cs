/*
 * Grows the object from zero scale to its original scale over fadeTime. This starts in Start, or
 * later in Update once the watched transform is gone or has dropped to y −5 or below. Unless
 * neverRemove is set, the object shrinks back to zero after timeTillRemove seconds and then
 * destroys itself.
 */
using UnityEngine;

public class CollectText : MonoBehaviour
{
    private Vector3 originalScale;

    public float timeTillRemove = 5f;

    public float fadeTime = 2f;

    private bool startInvisible = true;

    private bool startedScale;

    public Transform dontStartUntilThisIsGone;

    public bool neverRemove;

    private void Start()
    {
        if (this.startInvisible)
        {
            this.originalScale = base.transform.localScale;
            base.transform.localScale = new Vector3(0f, 0f, 0f);
        }

        if (this.dontStartUntilThisIsGone == null)
        {
            iTween.ScaleTo(base.gameObject,
                iTween.Hash("scale", this.originalScale, "time", this.fadeTime));
            if (!this.neverRemove)
            {
                base.Invoke("Remove", this.timeTillRemove);
            }

            this.startedScale = true;
        }
    }

    private void Update()
    {
        // A destroyed transform compares equal to null in Unity, so destroying the watched object
        // also starts the scale.
        if (this.dontStartUntilThisIsGone == null || this.dontStartUntilThisIsGone.position.y <= -5f)
        {
            // startedScale makes the grow and the scheduled removal happen only once.
            if (!this.startedScale)
            {
                iTween.ScaleTo(base.gameObject,
                    iTween.Hash("scale", this.originalScale, "time", this.fadeTime));
                if (!this.neverRemove)
                {
                    base.Invoke("Remove", this.timeTillRemove);
                }

                this.startedScale = true;
            }
        }
    }

    private void Remove()
    {
        // When the shrink ends, iTween sends "Destroy", which calls the method below.
        iTween.ScaleTo(base.gameObject,
            iTween.Hash("scale", new Vector3(0f, 0f, 0f), "time", this.fadeTime, "oncomplete", "Destroy"));
    }

    private void Destroy()
    {
        Object.Destroy(base.gameObject);
    }
}
