/*
 * Drops a cement block onto a given transform and later melts it away. Slam places the root at the
 * target, eases it in from fallStartHeight above, then plays the landing sound, shake, particles
 * and rumble. Melt fades and squashes the block, then hides it again, and only runs while the
 * block is shown.
 */
using System.Collections;
using UnityEngine;

public class BossCementBlock : MonoBehaviour
{
    public Transform blockTransform;
    public Renderer blockRenderer;
    public ParticleSystem slamParticles;
    public ParticleSystem meltParticles;
    public float fallTime = 0.6f;
    public float screenShakeForce = 0.5f;
    public float meltTime = 0.5f;

    float fallStartHeight = 8f;
    Material[] _mats;

    int _matID;
    void Start()
    {
        blockTransform.gameObject.SetActive(false);
        // Cached material copies; every one of them gets the same _Alpha value.
        _mats = blockRenderer.materials;
        _matID = Shader.PropertyToID("_Alpha");

        SetMaterialAlpha(1f);
    }

    void SetMaterialAlpha(float alpha)
    {
        for (int m = 0; m < _mats.Length; m++)
        {
            _mats[m].SetFloat(_matID, Mathf.Clamp01(alpha));
        }
    }

    public void Slam(Transform position)
    {
        StartCoroutine(SlamRoutine(position));
    }

    IEnumerator SlamRoutine(Transform position)
    {
        blockTransform.gameObject.SetActive(true);
        SetMaterialAlpha(1f);
        // Resets the squash left by a previous melt.
        transform.localScale = Vector3.one;
        transform.rotation = position.rotation;
        transform.position = position.position;
        // Eases from 8 units above down to the target over fallTime; the landing effects come
        // after this yield.
        yield return TorvaBexEasing.EasePositionFrom(transform, position.position + (Vector3.up * fallStartHeight), fallTime, TorvaBexEasing.EaseType.Linear);

        AudioController.Play("Boss Cement Block Land");
        RM.cameraManager.ShakeDirectional(screenShakeForce, Vector3.up);
        if (slamParticles)
        {
            slamParticles.transform.position = transform.position;
            slamParticles.Play();
        }
        RM.os1RumbleManager.RumbleStart(0.2f, 0.1f);
    }

    public void Melt()
    {
        if (blockTransform.gameObject.activeInHierarchy)
        {
            StartCoroutine(MeltRoutine());
        }
    }

    IEnumerator MeltRoutine()
    {
        if (meltParticles)
        {
            meltParticles.transform.position = transform.position;
            meltParticles.Play();
        }
        var timer = 0f;
        TorvaBexEasing.EaseLocalScaleTo(transform, new Vector3(1.2f, 0.1f, 1.06f), meltTime, TorvaBexEasing.EaseType.EaseOutExpo);
        while (timer < meltTime)
        {
            var t = (timer) / (meltTime);
            // Alpha eases from 2 to 0 but is clamped to 1, so the block stays fully opaque until
            // the eased value drops below 1.
            SetMaterialAlpha(TorvaBexEasing.EaseOutExpo(2f, 0f, t));
            yield return 0;
            timer += 1 * Time.deltaTime;
        }
        blockTransform.gameObject.SetActive(false);
    }
}
