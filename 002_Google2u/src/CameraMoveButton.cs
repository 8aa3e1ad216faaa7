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

    public GameObject[] navButtons;

    void Start()
    {
        startRot = transform.rotation.eulerAngles;
        startScale = transform.localScale.x;
        offset = UnityEngine.Random.value;
    }

    /// <summary>
    /// Slerp toward the start rotation each frame, so a spin from Spin settles back at spinSpeed.
    /// </summary>
    void Update()
    {
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(startRot), spinSpeed * Time.deltaTime);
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
    /// The target angle is rotAmt away from the start, so 360 looks identical and any visible turn
    /// comes from the Slerp in Update.
    /// </summary>
    void Spin()
    {
        if (rotAmt > 0)
            transform.rotation = Quaternion.Euler(startRot + new Vector3(0, rotAmt, 0));
    }
}
