// Stand-in for the CameraFade screen-fade script (not the asset's code). A full-screen overlay colour
// whose alpha runs over the frame loop; nothing is drawn.
using UnityEngine;

public class CameraFade : MonoBehaviour
{
    /// <summary>The overlay colour now on screen (alpha 0 = clear).</summary>
    public Color currentScreenOverlayColor = new Color(0f, 0f, 0f, 0f);
    private Color startColor;
    private Color targetColor;
    private float duration;
    private float elapsed;

    /// <summary>Fade in: from the colour to clear; fade out: from clear to the colour; over fadeDuration seconds.</summary>
    public static void StartAlphaFade(Color newScreenOverlayColor, bool isFadeIn, float fadeDuration)
    {
        CameraFade fade = FindObjectOfType<CameraFade>();
        if (fade == null)
        {
            fade = new GameObject("CameraFade").AddComponent<CameraFade>();
        }
        Color clear = new Color(newScreenOverlayColor.r, newScreenOverlayColor.g, newScreenOverlayColor.b, 0f);
        fade.startColor = isFadeIn ? newScreenOverlayColor : clear;
        fade.targetColor = isFadeIn ? clear : newScreenOverlayColor;
        fade.currentScreenOverlayColor = fade.startColor;
        fade.duration = fadeDuration;
        fade.elapsed = 0f;
    }

    private void Update()
    {
        elapsed += Time.deltaTime;
        currentScreenOverlayColor = Color.Lerp(startColor, targetColor, duration > 0f ? elapsed / duration : 1f);
    }
}
