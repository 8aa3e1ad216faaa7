using UnityEngine;

/// <summary>
/// Flies level ahead at speed while climbing or sinking, also at speed, to height above where it
/// started. ButtonBird raises both to make it fly off.
/// </summary>
public class Bird : MonoBehaviour
{
    public float height;
    public float speed;

    float _startY;

    void Start()
    {
        _startY = transform.position.y;
    }

    void Update()
    {
        Vector3 ahead = transform.forward;
        ahead.y = 0f;
        Vector3 p = transform.position + ahead.normalized * speed * Time.deltaTime;
        p.y = Mathf.MoveTowards(transform.position.y, _startY + height, speed * Time.deltaTime);
        transform.position = p;
    }
}
