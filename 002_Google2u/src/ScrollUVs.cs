/*
 * In LateUpdate, advances a texture offset on one of the renderer's materials by uvAnimationRate
 * per second.
 */
using UnityEngine;

public class ScrollUVs : MonoBehaviour
{
    public int materialIndex = 0;
    public Vector2 uvAnimationRate = new Vector2(1.0f, 0.0f);
    public string textureName = "_MainTex";

    Vector2 uvOffset = Vector2.zero;

    void LateUpdate()
    {
        if (uvAnimationRate.x != 0 || uvAnimationRate.y != 0)
        {
            uvOffset += (uvAnimationRate * Time.deltaTime);
            // The offset keeps accumulating while the renderer is disabled and is applied once it
            // is enabled again.
            if (GetComponent<Renderer>().enabled)
            {
                GetComponent<Renderer>().materials[materialIndex].SetTextureOffset(textureName, uvOffset);
            }
        }
    }
}
