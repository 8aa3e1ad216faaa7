// Stand-in for the Standard Assets image effect DepthOfFieldScatter (not the asset's code). Nothing
// renders here: the effect keeps its settings as state.
using UnityEngine;

public class DepthOfFieldScatter : MonoBehaviour
{
    public enum BlurSampleCount
    {
        Low,
        Medium,
        High,
    }

    public float focalLength = 10f;
    public float focalSize = 0.05f;
    public float aperture = 11.5f;
    public Transform focalTransform;
    public float maxBlurSize = 2f;
    public BlurSampleCount blurSampleCount = BlurSampleCount.High;
    public Shader dofHdrShader;
}
