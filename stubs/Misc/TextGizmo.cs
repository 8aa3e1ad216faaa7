// Stand-in for the TextGizmo editor helper (not the asset's code). Gizmos draw nothing here.
using UnityEngine;

public static class TextGizmo
{
    public static void Init()
    {
    }

    public static void Draw(Vector3 position, string text)
    {
    }
}
