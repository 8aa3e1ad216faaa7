/*
 * Draws a rising smoke column as a LineRenderer whose points are a chain of spring-driven nodes.
 * The base node sits on the followed position, and each node above springs toward the one below it
 * plus a height step. The trail follows either the hole or an assigned transform and scales width
 * and fire particles to that target's size. With a transform target, it switches on when the
 * target rises above y 0 and off when the target drops below it. SetTrail fades a shader _Amount
 * value in or out through a single coroutine, and the fire particles start or stop with it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SmokeTrail : MonoBehaviour
{
    public float trailBaseHeight = 10f;
    public int numNodes = 20;
    /// <summary>
    /// The end width is this multiple of the start width.
    /// </summary>
    public float sizeRatio = 3f;

    LineRenderer line;
    public Material mat;
    SmokeTrailNode[] nodes;
    bool trailIsActive;

    public bool followsHole;
    public Transform followsTransform;
    public float currentSize = 1;

    public int lineCornerVerts = 5;
    public float nodeAngFreq = 10;
    public float nodeDamping = 1;
    public float testAmount = 1;

    /// <summary>
    /// Each drawn point is offset by this vector times the square of its index, so the bend grows
    /// toward the top.
    /// </summary>
    public Vector3 windDirection = Vector3.zero;
    public float trailFadeTime = 2;
    MaterialPropertyBlock matBlock;
    public bool startActive;

    public ParticleSystem fireParticles;
    ParticleSystem.ShapeModule fireParticleShape;
    ParticleSystem.EmissionModule fireParticleEmission;
    float startEmissionRate;

    void Start()
    {
        // The module structs write through to the particle system; the starting emission rate is
        // the base for size scaling.
        fireParticleShape = fireParticles.shape;
        fireParticleEmission = fireParticles.emission;
        startEmissionRate = fireParticleEmission.rateOverTimeMultiplier;
        GenerateTrail();
    }

    public void SetFollowTransform(Transform t)
    {
        followsHole = false;
        followsTransform = t;
    }

    float heightIncrement;

    void GenerateTrail()
    {
        nodes = new SmokeTrailNode[numNodes];
        trailIsActive = true;

        var holder = new GameObject("LineHolder");
        holder.transform.SetParent(transform);
        holder.transform.localPosition = Vector3.zero;
        line = holder.AddComponent<LineRenderer>();
        line.material = mat;
        line.positionCount = numNodes;
        line.numCornerVertices = lineCornerVerts;

        // Example: base height 10, size 1 and 20 nodes give 10 * 1.25 / 20 = 0.625 per node.
        heightIncrement = trailBaseHeight * (1f + currentSize * 0.25f) / numNodes;

        for (int i = 0; i < nodes.Length; i++)
        {
            nodes[i] = new SmokeTrailNode();
            nodes[i].Initialize();
            // Nodes start at the origin; the first UpdateTrailPositions moves the base onto this
            // transform.
            nodes[i].SetPosition(Vector3.zero);
        }

        matBlock = new MaterialPropertyBlock();
        // startActive chooses whether the trail begins visible with particles playing, or hidden
        // with them stopped.
        if (startActive)
        {
            if (fireParticles)
                fireParticles.Play();
            matBlock.SetFloat("_Amount", 1);
            trailIsActive = true;
        }
        else
        {
            if (fireParticles)
                fireParticles.Stop();
            matBlock.SetFloat("_Amount", 0);
            trailIsActive = false;
        }
        line.SetPropertyBlock(matBlock);

        UpdateTrailPositions();
    }

    void UpdateTrailPositions()
    {
        // Recomputed on each call because currentSize follows the target.
        heightIncrement = trailBaseHeight * (1f + currentSize * 0.25f) / numNodes;

        for (int i = 0; i < nodes.Length; i++)
        {
            Vector3 goalPos = this.transform.position;
            // Node 0 is placed directly. Every other node gets a goal one step above where the
            // previous node is now, so the column lags and sways behind the base.
            if (i > 0)
            {
                goalPos = nodes[i - 1].GetPosition() + Vector3.up * heightIncrement;
                nodes[i].SetGoalPosition(goalPos);
            }
            else
            {
                nodes[i].SetPosition(goalPos);
            }
            nodes[i].UpdateNode();

            // Spring settings are reapplied every frame, so changes to the public fields take
            // effect while running.
            nodes[i].DebugUpdateSpring(nodeAngFreq, nodeDamping);

            line.SetPosition(i, nodes[i].GetPosition() + (windDirection * (i * i)));
            line.startWidth = currentSize;
            line.endWidth = currentSize * sizeRatio;
        }
    }

    void Update()
    {
        // With a transform target, crossing y 0 toggles the trail: below 0 turns it off and above
        // 0 turns it on; exactly 0 changes nothing.
        if (!followsHole && followsTransform != null)
        {
            if (trailIsActive)
            {
                if (followsTransform.position.y < 0)
                {
                    SetTrail(false);
                }
            }
            else
            {
                if (followsTransform.position.y > 0)
                {
                    SetTrail(true);
                }
            }
        }
        if (trailIsActive)
        {
            // The hole target puts the base a quarter unit above the hole and uses 1.75 times the
            // hole scale as size.
            if (followsHole)
            {
                this.transform.position = RM.holePos + Vector3.up * 0.25f;
                currentSize = RM.holeScale.GetScale() * 1.75f;
            }
            else
            {
                if (followsTransform != null)
                {
                    this.transform.position = followsTransform.position;
                    this.currentSize = Utils.GetRendererSizeByTransform(followsTransform);
                }
            }

            if (fireParticles)
            {
                // Example: size 2 gives a 1-unit shape radius and twice the starting emission
                // rate.
                fireParticleShape.radius = 0.5f * currentSize;
                fireParticleEmission.rateOverTimeMultiplier = startEmissionRate * currentSize;
            }

            UpdateTrailPositions();
        }
    }

    Coroutine trailCoroutine;

    public void SetTrail(bool trailOn)
    {
        // Only one fade runs at a time; a new call cancels the old fade midway, and the new fade
        // starts from whatever _Amount had been reached.
        if (trailCoroutine != null)
            StopCoroutine(trailCoroutine);

        trailCoroutine = StartCoroutine(TrailRoutine(trailOn));
    }

    IEnumerator TrailRoutine(bool trailOn)
    {
        trailIsActive = trailOn;
        if (matBlock == null)
            matBlock = new MaterialPropertyBlock();
        var startAmount = matBlock.GetFloat("_Amount");
        var timer = trailFadeTime;
        float targetAmount = 1;

        if (!trailOn)
        {
            targetAmount = 0;
            fireParticleEmission.rateOverTimeMultiplier = 0;
            fireParticles.Stop();
        }
        else
        {
            fireParticles.Play();
        }

        while (timer > 0)
        {
            // timer counts down, so the value moves from startAmount to targetAmount. Example:
            // fading in from 0 with fade time 2, after 0.5 s Lerp(1, 0, 0.75) gives 0.25.
            matBlock.SetFloat("_Amount", Mathf.Lerp(targetAmount, startAmount, timer / trailFadeTime));
            line.SetPropertyBlock(matBlock);
            yield return 0;
            timer -= 1 * Time.deltaTime;
        }
        // The final value is written after the loop because the last step can stop short of the
        // target.
        matBlock.SetFloat("_Amount", targetAmount);
        line.SetPropertyBlock(matBlock);
    }

    void OnDrawGizmos()
    {
        if (trailIsActive && Globals.debugMode)
        {
            for (int i = 0; i < nodes.Length; i++)
            {
                if (i < nodes.Length - 1)
                    Gizmos.DrawLine(nodes[i].GetPosition(), nodes[i + 1].GetPosition());
                Gizmos.DrawWireSphere(nodes[i].GetPosition(), .1f);
            }
        }
    }
}
