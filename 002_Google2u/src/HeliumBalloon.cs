/*
 * Keeps a rigidbody floating on a SpringJoint tether and draws the tether as a two-point line.
 * Start builds the line between the joint's world anchor and its connected anchor, and sets the
 * joint's max distance to that starting length so the tether has no slack. FixedUpdate pushes the
 * body upward with a constant acceleration plus a noise-driven wind. Update keeps the line ends on
 * the joint until Break destroys both the joint and the line.
 */
using Sirenix.OdinInspector;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class HeliumBalloon : MonoBehaviour
{
    Rigidbody _r;
    LineRenderer _l;
    private SpringJoint _s;
    private bool _stringBroken;

    public float gravityForce = 10f;

    //Wind
    public float windForce = 1;
    public float windSpeed = 1;
    float _seed = 0.5f;
    public float stringWidth = 0.1f;
    // Start is called before the first frame update
    void Start()
    {
        _r = GetComponent<Rigidbody>();
        _s = GetComponent<SpringJoint>();

        _l = gameObject.AddComponent<LineRenderer>();
        _l.startWidth = stringWidth;
        _l.endWidth = stringWidth;
        // The line material is created here at runtime, and its colour is forced to white along
        // with both vertex colours.
        _l.material = new Material(Shader.Find("Valnevan/Solid Color Pure"));
        _l.material.SetColor("_Color", Color.white);
        _l.startColor = Color.white;
        _l.endColor = Color.white;
        _l.positionCount = 2;
        _l.SetPosition(0, this.transform.TransformPoint(_s.anchor));
        _l.SetPosition(1, _s.connectedAnchor);

        // The spring applies no force until the tether grows past this starting length.
        _s.maxDistance = Vector3.Distance(transform.TransformPoint(_s.anchor), _s.connectedAnchor);
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        _r.AddForce(Vector3.up * gravityForce, ForceMode.Acceleration);
        // The noise is sampled at time scaled by windSpeed with a fixed seed, and the result is
        // scaled by windForce.
        _r.AddForce(Utils.GetPerlinNoiseVector3(windSpeed * Time.time, _seed) * windForce, ForceMode.Acceleration);
    }

    void Update()
    {
        // After Break has destroyed the joint and the line, this flag keeps Update from touching
        // either of them.
        if (!_stringBroken)
        {
            _l.SetPosition(0, transform.TransformPoint(_s.anchor));
            _l.SetPosition(1, _s.connectedAnchor);
        }
    }

    private void OnDrawGizmosSelected()
    {
        // _s is only assigned in Start, so the gizmo is skipped before play begins.
        if (_s)
        {
            Gizmos.color = Color.white;
            Gizmos.DrawLine(transform.TransformPoint(_s.anchor), _s.connectedAnchor);
        }
    }

    [Button(ButtonSizes.Small)]
    [DisableInEditorMode]
    public void Break()
    {
        // The guard makes a second Break call do nothing.
        if (!_stringBroken)
        {
            Destroy(_s);
            _stringBroken = true;
            Destroy(_l);
        }
    }
}
