/*
 * Raises and lowers a water surface with a spring and a small sine bob, and fades an _Electricity
 * shader value with a second spring. In and Out only set the target height, and Out also raises
 * damping fivefold. Update moves the object toward the target plus the bob each frame and hides
 * the renderer once the surface is near the lowered height. Start places the water at the lowered
 * height, hidden.
 */
using UnityEngine;

public class WaterAnimation : MonoBehaviour
{
    float originalY;
    float distance = -10;
    const float MAGIC_Y_VALUE = -4.1f;
    public SpringVector3 waterPosSpring;
    float damper;
    float waveOffsetFactor = 0.05f;
    SpringFloat _electricitySpring = new SpringFloat(27, 0.8f);

    private float targetY;
    Renderer _renderer;
    Material _waterSurfaceMat;

    void Start()
    {
        damper = waterPosSpring.DampingRatio;
        originalY = MAGIC_Y_VALUE;
        _renderer = GetComponent<Renderer>();
        _waterSurfaceMat = _renderer.material;

        _electricitySpring.TargetValue = 0;
        _electricitySpring.CurrentValue = 0;

        StartOut();
    }

    void StartAnimLoop()
    {
    }

    float omegaY = 4;
    float index;

    void Update()
    {
        index += Time.deltaTime;
        // Example: with factor 0.05 and omega 4, the surface bobs ±0.05 around the target, one
        // cycle about every 1.57 s.
        var yMod = waveOffsetFactor * Mathf.Sin(omegaY * index);
        waterPosSpring.TargetValue.Set(0, targetY + yMod, 0);
        waterPosSpring.Update();

        transform.localPosition = waterPosSpring.CurrentPos;
        // Visible only while more than one unit above the lowered height plus the bob; with -4.1
        // and distance -10, that means above about -13.1.
        _renderer.enabled = waterPosSpring.CurrentPos.y > originalY + distance + yMod + 1;

        _electricitySpring.Update();
        // If the renderer's material was swapped, the new material is picked up and written from
        // the next frame on.
        if (_waterSurfaceMat == _renderer.material)
            _waterSurfaceMat.SetFloat("_Electricity", _electricitySpring.CurrentValue);
        else
        {
            _waterSurfaceMat = _renderer.material;
        }
    }

    public void In()
    {
        waterPosSpring.DampingRatio = damper;
        _renderer.enabled = true;
        targetY = originalY;
    }

    public void Out()
    {
        waterPosSpring.DampingRatio = damper * 5f;
        targetY = originalY + distance;
    }

    void StartOut()
    {
        transform.localPosition = new Vector3(0, originalY + distance, 0);
        targetY = originalY + distance;
        Deactivate();
    }

    void Deactivate()
    {
        GetComponent<Renderer>().enabled = false;
    }

    public void SetElectricity(bool on)
    {
        _electricitySpring.TargetValue = on ? 1 : 0;
    }
    public bool GetElectricity()
    {
        return _electricitySpring.CurrentValue > 0.9f;
    }
}
