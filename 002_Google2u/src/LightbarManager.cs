using UnityEngine;
#if UNITY_PS4
using UnityEngine.PS4;
#endif

public class LightbarManager : MonoBehaviour
{
    private static Color s_curCol = Color.red;
    private static Color s_preCol = Color.red;

    public static void Init()
    {
#if UNITY_PS4
        PS4Input.LightBarSetColor (0, (int)(s_curCol.r * 255), (int)(s_curCol.g * 255), (int)(s_curCol.b * 255));
#endif
    }

    public static void Shutdown()
    {
#if UNITY_PS4
        PS4Input.LightBarSetColor (0, 0, 0, 0);
#endif
    }

    [System.Diagnostics.Conditional("UNITY_PS4")]
    public static void SetColor(Color lightColor)
    {
#if UNITY_PS4
        s_preCol = s_curCol;
        s_curCol = lightColor;

        int r = (int)(s_curCol.r * 255);
        int g = (int)(s_curCol.g * 255);
        int b = (int)(s_curCol.b * 255);
        PS4Input.LightBarSetColor(0, r, g, b);
#endif
    }
}
