using UnityEngine;

/// <summary>
/// An ant that a slap squashes flat: its AI stops while squashed, then it regains its shape and,
/// if respawnable, goes back to its spawn point.
/// </summary>
public class AntBehavior : MonoBehaviour
{
    public float squashTime = 1f;

    bool _squashed;
    Vector3 _scale;

    public void OnSlap()
    {
        // Slaps on an ant that is already flat do nothing.
        if (_squashed)
        {
            return;
        }
        _squashed = true;
        _scale = transform.localScale;
        transform.localScale = Vector3.Scale(_scale, new Vector3(1.5f, 0.2f, 1.5f));
        SetAI(false);
        Invoke("Recover", squashTime);
    }

    void Recover()
    {
        _squashed = false;
        transform.localScale = _scale;
        SetAI(true);
        RespawnableObject.CheckRespawnable(gameObject);
    }

    void SetAI(bool on)
    {
        AIBehavior ai = GetComponent<AIBehavior>();
        if (ai != null)
        {
            ai.enabled = on;
        }
    }
}
