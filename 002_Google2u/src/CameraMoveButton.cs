using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class CameraMoveButton : Button
{
    Vector3 startRot;
    public float rotAmt = 360f;
    public float spinSpeed;
    float startScale;
    public float scaleSpeed = 1f;
    public float scaleAmt = 0.25f;
    float offset;
    float spinAngle;

    public GameObject[] navButtons;

    void Start()
    {
        startRot = transform.rotation.eulerAngles;
        startScale = transform.localScale.x;
        offset = UnityEngine.Random.value;
    }

    /// <summary>
    /// Ease the spin angle toward zero each frame, so a spin from Spin settles back at spinSpeed.
    /// </summary>
    void Update()
    {
        spinAngle = Mathf.Lerp(spinAngle, 0f, spinSpeed * Time.deltaTime);
        transform.rotation = Quaternion.Euler(startRot + new Vector3(0, spinAngle, 0));
        float scale = startScale;
        // Example: startScale 1 and scaleAmt 0.25 pulse between 0.75 and 1.25.
        scale = Mathf.Sin((Time.time + offset) * scaleSpeed) * startScale * scaleAmt + startScale;
        transform.localScale = new Vector3(scale, scale, scale);
    }

    public override void Do()
    {
        AudioController.Play("Woosh");
       Spin();
    }

    /// <summary>
    /// The spin angle starts rotAmt away from the start, and Update turns it back through
    /// the full amount, so 360 gives a whole visible turn.
    /// </summary>
    void Spin()
    {
        if (rotAmt > 0)
            spinAngle = rotAmt;
    }
}
