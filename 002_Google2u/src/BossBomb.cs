/*
 * Runs a bomb's fuse, flashing light, optional upward attack and explosion. OnLaunched starts
 * FuseRoutine, which flashes faster as the fuse burns and then explodes. If the bomb drops below y
 * = 0 first, the fuse stops and Update instead starts AttackRoutine when the bomb is pushed
 * upward. While attacking, a trigger with the ground (moving down) or a BossQuadcopter forces the
 * explosion. Explode sets _exploded at once, so ForceExplode ignores later requests, and the
 * haywire flag freezes the fuse timer and skips the pre-explosion swell.
 */
using Sirenix.OdinInspector;
using System;
using System.Collections;
using UnityEngine;

[SelectionBase]
public class BossBomb : MonoBehaviour
{
    FallState _f;
    public ParticleSystem explosionParticles;
    public GameObject bombMesh;

    Renderer _renderer;
    Material _mat;
    public Gradient lightFlashGradient;
    int _colorID;


    Vector3 _bombMeshStartScale;

    bool _wasCollected = false;
    bool _attacking = false;
    bool _exploded = false;
    public float fuseTime = 5f;

    public Vector2 lightFlashSpeed = new Vector2(1f, 0.1f);
    public float holeStunDistance = 5f;

    Collider[] _c;

    Action onExplode;

    bool _haywireBomb;

    Coroutine _fuseRoutine, _attackRoutine;

    void Start()
    {
        _f = GetComponent<FallState>();
        _renderer = bombMesh.GetComponent<Renderer>();
        // Renderer.materials returns per-renderer copies, so the color set later changes only this
        // bomb.
        _mat = _renderer.materials[0];
        _colorID = Shader.PropertyToID("_Color");
        SetLightColor(0);
        _bombMeshStartScale = bombMesh.transform.localScale;
        _c = GetComponentsInChildren<Collider>();
    }

    public void SetHaywire(bool set)
    {
        _haywireBomb = set;
    }

    [DisableInEditorMode]
    [Button(ButtonSizes.Small)]
    public void DebugStartFuse()
    {
        _fuseRoutine = StartCoroutine(FuseRoutine());
    }

    public void OnLaunched()
    {
        _fuseRoutine = StartCoroutine(FuseRoutine());
    }

    IEnumerator LaunchRoutine()
    {
        SetColliders(false);

        var wait = true;
        TorvaBexEasing.EaseLocalScaleFrom(bombMesh.transform, _bombMeshStartScale * 0.1f, 0.2f, TorvaBexEasing.EaseType.EaseOutElastic, () => { wait = false; });

        while (wait)
        {
            yield return 0;
        }
        SetColliders(true);
        _fuseRoutine = StartCoroutine(FuseRoutine());
    }

    void SetColliders(bool on)
    {
        for (int c = 0; c < _c.Length; c ++)
        {
            _c[c].enabled = on;
        }
    }

    IEnumerator FuseRoutine()
    {
        yield return new WaitForSeconds(0.1f);
        AudioController.Play("Bomb Beep");
        var timer = 0f;

        while (timer < fuseTime)
        {
            if (transform.GetPositionY() < 0)
            {
                // Dropping below y = 0 ends the fuse without exploding and arms the upward check
                // in Update.
                _wasCollected = true;

                _attacking = false;
                StopCoroutine(_fuseRoutine);
            }

            UpdateFlashingLight(timer/fuseTime);

            // While haywire is set the light keeps flashing at the same rate, but the fuse never
            // runs out.
            if (!_haywireBomb)
            {
                timer += 1 * Time.deltaTime;
            }
            yield return 0;
        }

        StartCoroutine(Explode());
        _fuseRoutine = null;
    }

    void Update()
    {
        // if we've been collected, then we need to check if the plane we're on is dropping.
        // if it is, then we need to attack.

        if (_wasCollected && transform.GetPositionY() > -5)
        {
            if (_f.GetRigidbody().velocity.y > 0)
            {
                // The _attacking guard keeps only one AttackRoutine running at a time.
                if (!_attacking)
                {
                    _attackRoutine = StartCoroutine(AttackRoutine());
                }
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // end attacking if we hit the ground, or a player quadcopter
        if (_attacking)
        {
            if (other.gameObject.layer == LayerMask.NameToLayer("Ground"))
            {
                // Touching the ground while still rising does not detonate, so the upward push
                // itself cannot set the bomb off.
                if(_f.GetRigidbody().velocity.y <= 0 && !_haywireBomb)
                {
                    ForceExplode();
                }
            }

            if (other.GetComponent<BossQuadcopter>())
            {
                other.GetComponent<BossQuadcopter>().OnBombHit();
                ForceExplode();
            }
        }
    }

    public void SetOnExplodeAction(Action a)
    {
        onExplode = a;
    }

    IEnumerator AttackRoutine()
    {
        _attacking = true;
        AudioController.Play("Bomb Beep");
        while (_attacking)
        {
            if (transform.GetPositionY() < -5)
            {
                _attacking = false;
                StopCoroutine(_attackRoutine);
            }
            // A fixed t of 0.9 keeps the flash interval near its fastest end during the attack.
            UpdateFlashingLight(0.9f);
            yield return 0;
        }
    }

    float _flashTimer = 0f;

    void UpdateFlashingLight(float t)
    {

        // The interval between beeps is eased from lightFlashSpeed.x toward lightFlashSpeed.y as t
        // goes from 0 to 1; with the defaults that is 1 s down to 0.1 s.
        var goalInterval = TorvaBexEasing.EaseOutQuad(lightFlashSpeed.x, lightFlashSpeed.y, t);



        if (_flashTimer > goalInterval)
        {
            _flashTimer = 0f;
            AudioController.Play("Bomb Beep");

            TorvaBexEasing.EaseLocalScaleFrom(bombMesh.transform, _bombMeshStartScale * 1.15f, lightFlashSpeed.y, TorvaBexEasing.EaseType.EaseOutElastic);
        }
        // The gradient is sampled at 1 just after a beep and slides toward 0 before the next;
        // halfway through a 0.5 s interval (_flashTimer 0.25) it reads 0.5.
        SetLightColor(1f - (_flashTimer / goalInterval));
        _flashTimer += 1 * Time.deltaTime;
    }

    void SetLightColor(float t)
    {
        _mat.SetColor(_colorID, lightFlashGradient.Evaluate(t));
    }

    [DisableInEditorMode]
    [Button(ButtonSizes.Small)]
    public void ForceExplode()
    {
        // The fuse is stopped even when the guard below returns, so a forced call always halts the
        // timed explosion.
        if(_fuseRoutine != null)
        {
            StopCoroutine(_fuseRoutine);
        }
        if (!gameObject.activeInHierarchy || !bombMesh.activeInHierarchy || _exploded)
        {
            return;
        }
        StartCoroutine(Explode());
    }

    public bool GetExploded()
    {
        return _exploded;
    }

    IEnumerator Explode()
    {
        // Set before any yield, so ForceExplode calls made during the swell are ignored.
        _exploded = true;
        if(_attackRoutine != null)
        {
            StopCoroutine(_attackRoutine);
        }
        _attacking = false;

        AudioController.Play("Bomb Armed");
        _f.Freeze();

        // anticipation
        if (_haywireBomb)
        {
            // Haywire bombs skip the swell and turn off the root collider, so no more triggers
            // arrive.
            GetComponent<Collider>().enabled = false;
        }
        else
        {
            yield return TorvaBexEasing.EaseLocalScaleTo(bombMesh.transform,
            transform.localScale * 1.25f, 0.2f,
            TorvaBexEasing.EaseType.EaseOutElastic
            );
        }

        // The shrink is not waited on; the blast effects below start while it plays.
        TorvaBexEasing.EaseLocalScaleTo(bombMesh.transform,
            transform.localScale * 0f, 0.1f,
            TorvaBexEasing.EaseType.EaseOutQuad
            );

        // if we're hitting the hole, stun the hole
        if (Vector3.Distance(transform.position, RM.holePos) < holeStunDistance)
        {
            OnHitHole();
        }

        AudioController.Play("Bomb Explode");
        RM.os1RumbleManager.RumbleStartPriority(0.35f, 0.5f);

        explosionParticles.transform.rotation = Quaternion.identity;
        explosionParticles.Play();
        bombMesh.SetActive(false);
        _f.RemoveShadow();

        if(onExplode != null)
        {
            onExplode();
        }

        // One frame passes before the FallState component is destroyed, then three seconds before
        // the whole object and its particles are.
        yield return 0;

        Destroy(_f);
        yield return new WaitForSeconds(3f);
        Destroy(gameObject);
    }

    void OnHitHole()
    {

        // A bomb exploding near the hole either clears cement or stuns the hole, never both.
        if(RM.substanceManager.GetSubstance() == HoleSubstanceManager.Substance.Cement)
        {
            RM.substanceManager.SetSubstance(HoleSubstanceManager.Substance.None);
        }
        else
        {
            RM.holeScale.StunHole();
        }
    }
}
