using UnityEngine;

/// <summary>
/// Hopping creature AI. While wandering it spots the closest object tagged likesTag within
/// Globals.chaseDist and in line of sight, then hops toward it until the goal is eaten, carried
/// off or gone. Eat, HoldObj and BuryObject act on the goal and report back through OnEat and
/// SetChaseGoal. With escapeDist set it flees the player's hole, telling its own object through
/// OnAIStartedEscaping and OnAIStoppedEscaping.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class AIBehavior : MonoBehaviour
{
    public string likesTag = string.Empty;
    public State currentState = State.Wander;

    /// <summary>
    /// Average seconds between hops; each wait is drawn from half to one and a half times it.
    /// </summary>
    public float avgStepTime = 0.8f;
    /// <summary>
    /// Impulses of a hop: the forward one sets the ground speed, the upward one the time in the air.
    /// </summary>
    public float jumpForwardForce = 2f;
    public float jumpUpForce = 3f;

    /// <summary>
    /// Flees while the player's hole is closer than this; 0 never flees.
    /// </summary>
    public float escapeDist;

    const float WanderTurn = 60f;

    Rigidbody _rb;
    Transform _chaseGoal;
    // The tag the AI picked its goal by (null for goals set from outside); such a goal is dropped
    // once it loses that tag (HoldObj and BuryObject untag what they carry so chasers ignore it).
    string _goalTag;
    bool _escaping;
    float _stepTimer;
    float _hopTimer;
    Vector3 _hopDir;

    void Awake()
    {
        _rb = GetComponent<Rigidbody>();
    }

    void OnDisable()
    {
        _hopTimer = 0f;
    }

    public Rigidbody GetRigidbody()
    {
        return _rb;
    }

    public Transform GetChaseGoal()
    {
        return _chaseGoal;
    }

    public void SetChaseGoal(Transform goal)
    {
        _chaseGoal = goal;
        _goalTag = null;
    }

    /// <summary>
    /// Called by Eat after a meal; a creature that ate its goal goes back to wandering.
    /// </summary>
    public void OnEat(GameObject eaten)
    {
        if (_chaseGoal == null || eaten == null || eaten.transform == _chaseGoal)
        {
            SetChaseGoal(null);
            currentState = State.Wander;
        }
    }

    void Update()
    {
        // Creatures on the dead layer (falling into the hole) do nothing.
        if (gameObject.layer == Globals.deadLayer)
        {
            return;
        }

        UpdateEscape();
        if (!_escaping)
        {
            UpdateGoal();
        }

        if (_rb.isKinematic)
        {
            // A frozen or carried body does not hop (forces don't move it).
            _hopTimer = 0f;
        }
        else if (_hopTimer > 0f)
        {
            MoveInHop();
        }
        else
        {
            _stepTimer -= Time.deltaTime;
            if (_stepTimer <= 0f && Behaviors.IsGrounded(transform))
            {
                Hop();
            }
        }
    }

    void UpdateEscape()
    {
        bool escape = escapeDist > 0f && RM.hole != null && FlatOffset(RM.hole.position).magnitude < escapeDist;
        if (escape != _escaping)
        {
            _escaping = escape;
            _stepTimer = 0f;
            SendMessage(escape ? "OnAIStartedEscaping" : "OnAIStoppedEscaping", SendMessageOptions.DontRequireReceiver);
        }
    }

    void UpdateGoal()
    {
        if (currentState == State.Chase && (_chaseGoal == null || !_chaseGoal.gameObject.activeInHierarchy
            || (_goalTag != null && !_chaseGoal.CompareTag(_goalTag))))
        {
            SetChaseGoal(null);
            currentState = State.Wander;
        }

        if (currentState == State.Wander && !string.IsNullOrEmpty(likesTag))
        {
            Transform target = Behaviors.FindClosestTarget(transform, likesTag);
            if (target != null && Vector3.Distance(transform.position, target.position) < Globals.chaseDist
                && Behaviors.TestLineOfSight(transform, target, ~0))
            {
                _chaseGoal = target;
                _goalTag = likesTag;
                currentState = State.Chase;
                // The next hop heads for the new goal at once.
                _stepTimer = 0f;
                SendMessage("OnAISpottedNewTarget", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>
    /// Faces the way to go and kicks off the ground; the forward part of the hop is carried out by
    /// MoveInHop for as long as the upward impulse keeps the body in the air.
    /// </summary>
    void Hop()
    {
        Vector3 dir;
        if (_escaping)
        {
            dir = -FlatOffset(RM.hole.position);
        }
        else if (currentState == State.Chase && _chaseGoal != null)
        {
            dir = FlatOffset(_chaseGoal.position);
        }
        else
        {
            dir = Quaternion.Euler(0f, Random.Range(-WanderTurn, WanderTurn), 0f) * transform.forward;
            dir.y = 0f;
        }
        _hopDir = dir.sqrMagnitude > 1e-6f ? dir.normalized : Vector3.forward;
        transform.rotation = Quaternion.LookRotation(_hopDir);

        Vector3 v = _rb.velocity;
        v.y = 0f;
        _rb.velocity = v;
        _rb.AddForce(Vector3.up * jumpUpForce, ForceMode.Impulse);

        // Flight time of a body launched upward at jumpUpForce / mass.
        _hopTimer = 2f * jumpUpForce / _rb.mass / Physics.gravity.magnitude;
        _stepTimer = avgStepTime * Random.Range(0.5f, 1.5f);
    }

    void MoveInHop()
    {
        float step = jumpForwardForce / _rb.mass * Mathf.Min(Time.deltaTime, _hopTimer);
        _hopTimer -= Time.deltaTime;
        if (!_escaping && currentState == State.Chase && _chaseGoal != null)
        {
            // Lands on the goal rather than past it.
            transform.position = Vector3.MoveTowards(transform.position, transform.position + FlatOffset(_chaseGoal.position), step);
        }
        else
        {
            transform.position += _hopDir * step;
        }
    }

    Vector3 FlatOffset(Vector3 point)
    {
        Vector3 offset = point - transform.position;
        offset.y = 0f;
        return offset;
    }
}
