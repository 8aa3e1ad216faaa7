using UnityEngine;
using Sirenix.OdinInspector;

/// <summary>
/// Grows, gains mass and shifts color while hit by a blasting WaterBlast, and unpins itself past
/// maxScale.
/// </summary>
public class Cloud : MonoBehaviour
{
    public Color saturatedColor;
    public float maxScale;

    Color startColor;
    float startScale;

    /// <summary>
    /// Growth per physics contact step, so growth depends on how long the blast stays in contact.
    /// </summary>
    const float CLOUD_GROW_SPEED = 1.005f;

    // Start is called before the first frame update
    void Start()
    {
        startColor = GetComponent<Renderer>().material.color;
        startScale = transform.localScale.magnitude;
    }

    // Update is called once per frame
    void Update()
    {
        // clean-up cloud if reach max
        if (transform.localScale.magnitude > maxScale)
        {
            FallState fallState = gameObject.GetComponent<FallState>();
            if (fallState != null)
            {
                fallState.UnPin();
            }
        }
    }

    void OnTriggerStay(Collider other)
    {
        WaterBlast WB = other.GetComponent<WaterBlast>();
        if (WB != null && WB.IsBlasting())
        {
            if (transform.localScale.magnitude < maxScale)
            {
                print("cloud is hitting " + other.name);
                transform.localScale *= CLOUD_GROW_SPEED;
                // Mass grows with scale so heavy objects resting on the cloud behave plausibly.
                GetComponent<Rigidbody>().mass *= CLOUD_GROW_SPEED; // just so it works with logs falling on it
                // 0 at the start size and 1 at maxScale; maxScale must differ from the start size.
                float alpha = (transform.localScale.magnitude - startScale) / (maxScale - startScale);
                GetComponent<Renderer>().material.color = Color.Lerp(startColor, saturatedColor, alpha);
            }
        }
    }
}
