/*
 * Darkens every material on child renderers as the object gets wet and lets the color fade back.
 * AddWet raises saturation by satSpeed per second of frame time and pauses drying for one frame,
 * so wetting lasts only while it is called every frame. Otherwise Update lowers saturation at 0.25
 * per second and lerps each material from its start color toward a darker copy.
 */
using UnityEngine;

public class WetBehavior : MonoBehaviour
{
    WetPiece[] pieces;
    float satLevel = 0;

    public float satSpeed = 2;
    bool drying = true;

    void Start()
    {
        var r = GetComponentsInChildren<Renderer>();
        pieces = new WetPiece[r.Length];
        for (int i = 0; i < r.Length; i++)
        {
            // WetPiece is a struct, so fields are set through the array element itself; a local
            // copy would not be kept.
            pieces[i].r = r[i];
        }
        for (int i = 0; i < pieces.Length; i++)
        {
            var mats = pieces[i].r.materials;
            // We have to make array of colors first
            pieces[i].startColors = new Color[mats.Length];
            for (int j = 0; j < mats.Length; j++)
            {
                pieces[i].startColors[j] = mats[j].color;
            }
            pieces[i].saturatedColors = pieces[i].startColors.Clone() as Color[];

            for (int j = 0; j < pieces[i].saturatedColors.Length; j++)
            {
                pieces[i].saturatedColors[j].r -= 0.2f;
                pieces[i].saturatedColors[j].g -= 0.25f;
                pieces[i].saturatedColors[j].b -= 0.15f;
            }
        }
    }

    void Update()
    {
        if (drying && satLevel > 0)
        {
            satLevel -= (0.25f * Time.deltaTime);
        }
        else
            drying = true;
        // Colors are written only while saturation is within 0 to 1. Saturation can go slightly
        // past 1 after AddWet or below 0 after drying, and then colors stay at their last written
        // value.
        if (satLevel >= 0 && satLevel <= 1)
        {
            for (int i = 0; i < pieces.Length; i++)
            {
                for (int j = 0; j < pieces[i].r.materials.Length; j++)
                {
                    pieces[i].r.materials[j].color = Color.Lerp(pieces[i].startColors[j], pieces[i].saturatedColors[j], satLevel);
                }
            }
        }
    }

    public void AddWet()
    {
        if (satLevel < 1)
            satLevel += (satSpeed * Time.deltaTime);
        drying = false;
    }

    struct WetPiece
    {
        public Renderer r;
        public Color[] saturatedColors;
        public Color[] startColors;
    }
}
