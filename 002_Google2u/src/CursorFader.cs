/*
 * Fades the cursor's materials after 3.3 seconds without movement, down to 15% alpha through an
 * unscaled-time spring. It returns to full when the cursor moves more than 0.01 units in a frame
 * or when the game is paused (timeScale at or below 0.01).
 */
using UnityEngine;

public class CursorFader : MonoBehaviour
{
    public Renderer _r;

    private float _idleTimer;

    private Material[] _mats;

    private Vector3 _lastPosition;

    private int _alphaID;

    private SpringFloat _alphaSpring = new SpringFloat(12f, 1f);

    private const float ALPHA_MIN = 0.15f;

    private const float IDLE_TIME_BEFORE_FADE = 3.3f;

    private void Start()
    {
        this._mats = this._r.materials;
        this._alphaID = Shader.PropertyToID("_Alpha");
        this._alphaSpring.useUnscaledTime = true;
    }

    private void Update()
    {
        var magnitude = (transform.position - this._lastPosition).magnitude;
        if (magnitude > 0.01f)
        {
            this._idleTimer = 0f;
        }

        if (this._idleTimer <= IDLE_TIME_BEFORE_FADE || Time.timeScale <= 0.01f)
        {
            this._alphaSpring.TargetValue = 1f;
        }
        else
        {
            this._alphaSpring.TargetValue = 0f;
        }

        this._alphaSpring.Update();
        this.SetAlpha(this._alphaSpring.CurrentValue);
        this._idleTimer += Time.deltaTime * 1f;
        this._lastPosition = transform.position;
    }

    private void SetAlpha(float a)
    {
        for (var i = 0; i < this._mats.Length; i++)
        {
            // Maps spring output 0 to 1 onto 0.15 to 1, so a fully faded cursor still shows at
            // 0.15.
            this._mats[i].SetFloat(this._alphaID, Mathf.Lerp(ALPHA_MIN, 1f, a));
        }
    }
}
