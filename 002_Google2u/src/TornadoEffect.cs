/*
 * Builds and animates a tornado funnel as a spline mesh rising from this object's position. A
 * chain of spring-driven nodes follows one another upward, each aiming just above the node below,
 * so the funnel sways and lags behind horizontal movement. SplineMesh, twist and scale modifiers
 * turn the chain into a twisted, tapered mesh whose width follows the hole's scale. SetTrail runs
 * a coroutine that turns the funnel on or fades it out, and SetAmount drives the material's
 * "_Amount", the mesh width and the tornado sound together.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

public class TornadoEffect : MonoBehaviour
{

    Spline _spline;
    public Material mat;

    /// <summary>
    /// One spline control point whose position comes from a SpringVector3, so it eases toward its
    /// goal instead of jumping.
    /// </summary>
    private class TornadoNode
    {
        Vector3 position;

        public SpringVector3 spring;

        GameObject _go;
        SplineNode _splineNode;

        /// <summary>
        /// Largest allowed distance between a node and its goal before the node is dragged along.
        /// </summary>
        const float CLAMP_DISTANCE = 4;
        const float CLAMP_DISTANCE_CAM = 1;

        public void Initialize()
        {
            spring = new SpringVector3();
        }

        public void SetGameObject(GameObject go)
        {
            _go = go;
            // Turns the node 90 degrees about the x axis, which sets the orientation of the spline
            // control point.
            _go.transform.rotation = Quaternion.Euler(90, 0, 0);
            _splineNode = _go.GetComponent<SplineNode>();
        }

        public SplineNode GetSplineNode()
        {
            return _splineNode;
        }

        public void DebugUpdateSpring(float angularFrequency, float dampingRatio)
        {
            spring.AngularFrequency = angularFrequency;
            spring.DampingRatio = dampingRatio;
        }

        public void UpdateNode()
        {
            spring.Update();
            position = spring.CurrentPos;

            _go.transform.position = position;
        }

        public Vector3 GetPosition()
        {
            return position;
        }

        public void SetPosition(Vector3 newPos)
        {
            position = newPos;
            _go.transform.position = position;
            spring.CurrentPos = newPos;
            spring.TargetValue = newPos;
        }

        /// <summary>
        /// If the node is more than CLAMP_DISTANCE away, it is pulled along the line to exactly
        /// that distance. For example, 6 units becomes 4, a 2-unit step. Height is then snapped to
        /// the goal, so only horizontal motion lags behind.
        /// </summary>
        public void SetGoalPosition(Vector3 newGoal)
        {

            float distance = Vector3.Distance(spring.CurrentPos, newGoal);
            Vector3 diff;
            if(distance > CLAMP_DISTANCE)
            {
                diff = newGoal - spring.CurrentPos;
                diff.Normalize();
                diff *= distance - CLAMP_DISTANCE;
                spring.CurrentPos += diff;
            }


            spring.TargetValue = newGoal;
            spring.CurrentPos.y = newGoal.y;
        }
    }

    TornadoNode[] nodes;

    bool trailIsActive;
    public bool followsHole;
    public bool startActive;

    public float trailBaseHeight = 10;

    public int numNodes = 20;

    public float currentSize = 1;

    public float nodeAngFreq = 10;
    public float nodeDamping = 1;

    public float splineTwistAmount = 0.5f;
    public float splineTwistSpeed = 1.0f;

    public Mesh splineMeshPiece;
    SplineMesh _splineMesh;
    MeshRenderer _splineMeshRenderer;

    SplineTwistModifier _twistModifier;
    SplineCurveScaleModifier _scaleModifier;

    public float splineMeshScale = 1.6f;
    float _currentMeshScale = 1.6f;
    public int splineMeshSegments = 14;
    public AnimationCurve splineMeshScaleCurve;

    public Vector3 windDirection = Vector3.zero;

    public float trailFadeTime = 2;

    AudioObject _tornadoSound;

    const float TIME_EASE_SCALE = 0.9f;

    // Start is called before the first frame update
    void Start()
    {
        GenerateSpline();

        _currentMeshScale = splineMeshScale;
    }

    /// <summary>
    /// Nodes must exist before the mesh and modifiers are added, and the final
    /// UpdateSplinePositions(true) needs the modifiers already in place.
    /// </summary>
    void GenerateSpline()
    {
        nodes = new TornadoNode[numNodes];

        trailIsActive = true;
        _spline = gameObject.AddComponent<Spline>() as Spline;
        _spline.rotationMode = Spline.RotationMode.Tangent;
        _spline.updateMode = Spline.UpdateMode.EveryFrame;

        heightIncrement = trailBaseHeight * (1 + currentSize * 0.25f) / numNodes;

        for(int i = 0; i < nodes.Length; i++)
        {
            nodes[i] = new TornadoNode();
            nodes[i].Initialize();
            nodes[i].SetGameObject(_spline.AddSplineNode());

            nodes[i].SetPosition(Vector3.zero);
        }

        // Overrides the earlier true, so the funnel only updates immediately when startActive is
        // set.
        if(startActive)
            trailIsActive = true;
        else
            trailIsActive = false;

        _splineMesh = gameObject.AddComponent<SplineMesh>();
        _splineMesh.spline = _spline;
        _splineMesh.baseMesh = splineMeshPiece;
        _splineMeshRenderer = gameObject.AddComponent<MeshRenderer>();
        _splineMeshRenderer.material = mat;
        _splineMesh.updateMode = SplineMesh.UpdateMode.WhenSplineChanged;
        _splineMesh.segmentCount = splineMeshSegments;
        _splineMesh.uvMode = SplineMesh.UVMode.DontInterpolate;

        // Stores the renderer's own material instance, so later SetFloat calls affect only this
        // tornado.
        mat = _splineMeshRenderer.material;

        _twistModifier = gameObject.AddComponent<SplineTwistModifier>();

        _scaleModifier = gameObject.AddComponent<SplineCurveScaleModifier>();

        UpdateSplinePositions(true);

    }

    /// <summary>
    /// With force, the mesh scale and node positions snap to their goals; otherwise the scale eases
    /// toward the goal at a rate of 0.9 per second. Nodes are processed bottom-up, so each node's
    /// goal uses the position its lower neighbour reached this frame.
    /// </summary>
    void UpdateSplinePositions(bool force)
    {
        _twistModifier.twistCount = splineTwistAmount;
        _twistModifier.twistOffset += splineTwistSpeed * Time.deltaTime;

        _scaleModifier.scaleCurve = splineMeshScaleCurve;

        var meshSplineScale = _splineMesh.xyScale;
        var goalSplineScale = new Vector2(_currentMeshScale * RM.holeScale.GetScale(),
            _currentMeshScale * RM.holeScale.GetScale());
        if(force)
            meshSplineScale = goalSplineScale;
        else
        {
            meshSplineScale.x = Mathf.Lerp(_splineMesh.xyScale.x, goalSplineScale.x, TIME_EASE_SCALE * Time.deltaTime);
            meshSplineScale.y = Mathf.Lerp(_splineMesh.xyScale.y, goalSplineScale.y, TIME_EASE_SCALE * Time.deltaTime);
        }
        _splineMesh.xyScale = meshSplineScale;
        heightIncrement = trailBaseHeight * (1 + currentSize * 0.25f) / numNodes;

        for(int i = 0; i < nodes.Length; i++)
        {
            Vector3 trailNodePosition = transform.position;
            if(i > 0)
            {
                trailNodePosition = nodes[i-1].GetPosition() + Vector3.up * heightIncrement;

                nodes[i].SetGoalPosition(trailNodePosition);
                if(force)
                    nodes[i].SetPosition(trailNodePosition);
            }
            else
            {
                nodes[i].SetPosition(trailNodePosition);
            }
            nodes[i].UpdateNode();

            // Reapplies the inspector spring settings every frame, so edits take effect live.
            nodes[i].DebugUpdateSpring(nodeAngFreq, nodeDamping);
        }
    }

    float heightIncrement;
    float _amount;
    // Update is called once per frame
    void Update()
    {
        if(trailIsActive)
        {
            if(followsHole)
                transform.position = RM.holePos + Vector3.up * 0.25f;


            UpdateSplinePositions(false);
        }
    }

    [Button()]
    public void DebugSetTrailOn()
    {
        SetTrail(true);
    }

    [Button()]
    public void DebugSetTrailOff()
    {
        SetTrail(false);
    }

    /// <summary>
    /// Below 0.999 the sound level uses 80% of t. For example, 0.5 becomes 0.4 while the material
    /// and scale use 0.5, which keeps the sound quieter until the trail is fully on.
    /// </summary>
    public void SetAmount(float t)
    {
        _amount = t;

        var t2 = _amount;
        if(_amount < 0.999f)
            t2 *= 0.8f;

        // _tornadoSound is only assigned when the trail is turned on, so a trail that started
        // active has no sound to set until SetTrail(true).
        if(_tornadoSound != null)
            _tornadoSound.volume = TorvaBexEasing.EaseInCubic(0, 1, t2);

        mat.SetFloat("_Amount", TorvaBexEasing.EaseInCubic(0, 1, t));
        _currentMeshScale = TorvaBexEasing.EaseInCubic(0, splineMeshScale, t);
    }

    Coroutine trailCoroutine;
    /// <summary>
    /// Stops any running fade first so two routines never fight over the amount.
    /// </summary>
    public void SetTrail(bool trailOn)
    {
        if(trailCoroutine != null)
            StopCoroutine(trailCoroutine);
        trailCoroutine = StartCoroutine(TrailRoutine(trailOn));
    }
      
    /// <summary>
    /// Turning on restarts the sound and starts from amount 0. Turning off fades the amount down
    /// over trailFadeTime, then stops the sound. trailIsActive is cleared only at the end, so the
    /// funnel keeps moving while it fades.
    /// </summary>
    IEnumerator TrailRoutine(bool trailOn)
    {
        if(trailOn)
        {
            trailIsActive = true;
            UpdateSplinePositions(true);

            if(_tornadoSound != null)
                _tornadoSound.Stop();
            _tornadoSound = AudioController.Play("Tornado");

            SetAmount(0);
        }

        float timer = trailFadeTime;
        if(!trailOn)
        {
            while(timer > 0)
            {
                SetAmount(TorvaBexEasing.EaseOutExpo(0, 1, timer / trailFadeTime));
                yield return 0;
                timer -= 1 * Time.deltaTime;
            }
            SetAmount(0);
            if(_tornadoSound != null)
                _tornadoSound.Stop();
        }

        trailIsActive = trailOn;
    }

    void OnDrawGizmos()
    {
        if(trailIsActive)
        {
            // Draws the node chain and joints only in debug mode. trailIsActive stays false until
            // GenerateSpline runs, so nodes exists when this draws.
            if(Globals.debugMode)
            {
                for(int i = 0; i < nodes.Length; i++)
                {
                    if(i < nodes.Length - 1)
                        Gizmos.DrawLine(nodes[i].GetPosition(), nodes[i + 1].GetPosition());

                    Gizmos.DrawWireSphere(nodes[i].GetPosition(), 0.1f);
                }
            }
        }
    }
}
