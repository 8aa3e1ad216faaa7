// Stand-in for the AspectUtility letterbox script (not the asset's code). On its camera it fits the view
// to the wanted aspect ratio with bars (letterbox above and below, pillarbox at the sides).
using UnityEngine;

public class AspectUtility : MonoBehaviour
{
    public float wantedAspectRatio = 16f / 9f;

    /// <summary>Height in pixels of the visible (letterboxed) picture.</summary>
    public static int screenHeight
    {
        get
        {
            AspectUtility utility = FindObjectOfType<AspectUtility>();
            float fraction = utility != null ? Mathf.Min(1f, GetAspectRatio() / utility.wantedAspectRatio) : 1f;
            return (int)(Screen.height * fraction);
        }
    }

    /// <summary>True when the screen is narrower than the wanted ratio, so bars show above and below.</summary>
    public static bool GetUsingLetterbox()
    {
        AspectUtility utility = FindObjectOfType<AspectUtility>();
        return utility != null && GetAspectRatio() < utility.wantedAspectRatio - 0.01f;
    }

    public static float GetAspectRatio()
    {
        return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f;
    }

    private void Awake()
    {
        Camera cam = GetComponent<Camera>();
        if (cam == null)
        {
            return;
        }
        float ratio = GetAspectRatio() / wantedAspectRatio;
        if (ratio < 0.99f)
        {
            cam.rect = new Rect(0f, (1f - ratio) / 2f, 1f, ratio);
        }
        else if (ratio > 1.01f)
        {
            cam.rect = new Rect((1f - 1f / ratio) / 2f, 0f, 1f / ratio, 1f);
        }
        else
        {
            cam.rect = new Rect(0f, 0f, 1f, 1f);
        }
    }
}
