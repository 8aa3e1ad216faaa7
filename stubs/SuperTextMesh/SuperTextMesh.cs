// Stand-in for Super Text Mesh (the SuperTextMesh text component and its STMTextInfo data). A
// stand-in: nothing is drawn. It holds its text and settings, reads the text out over time
// (readDelay seconds per character, unscaled time) and raises its inspector events: onRebuildEvent
// when the text is rebuilt, onCompleteEvent when reading ends, onUndrawnEvent when undrawing ends.
using UnityEngine;
using UnityEngine.Events;

public class SuperTextMesh : MonoBehaviour
{
    string _text = string.Empty;
    public Color color = Color.white;
    public Font font;
    public FilterMode filterMode = FilterMode.Bilinear;
    public Material textMaterial;
    /// <summary>Seconds between characters while reading; 0 shows the whole text at once.</summary>
    public float readDelay;
    public UnityEvent onRebuildEvent = new UnityEvent();
    public UnityEvent onCompleteEvent = new UnityEvent();
    public UnityEvent onUndrawnEvent = new UnityEvent();

    float shown;
    int length;
    bool speedRead;

    /// <summary>Setting it rebuilds the mesh.</summary>
    public string text
    {
        get { return _text; }
        set
        {
            _text = value ?? string.Empty;
            Rebuild();
        }
    }

    public bool reading { get; private set; }

    public bool unreading { get; private set; }

    /// <summary>Starts reading the text from its first character (all at once with no readDelay).</summary>
    public void Rebuild()
    {
        length = VisibleLength(_text);
        unreading = false;
        speedRead = false;
        shown = 0f;
        reading = true;
        onRebuildEvent.Invoke();
        if (readDelay <= 0f)
        {
            FinishReading();
        }
    }

    /// <summary>Shows the rest of the text being read at the next frame.</summary>
    public void SpeedRead()
    {
        speedRead = true;
    }

    /// <summary>Hides the text again, one character per readDelay from the last (at once with no readDelay).</summary>
    public void UnDraw()
    {
        reading = false;
        unreading = true;
        if (readDelay <= 0f)
        {
            FinishUnreading();
        }
    }

    public void Undraw()
    {
        UnDraw();
    }

    void Update()
    {
        float step = readDelay > 0f ? Time.unscaledDeltaTime / readDelay : length;
        if (reading)
        {
            shown = speedRead ? length : shown + step;
            if (shown >= length)
            {
                FinishReading();
            }
        }
        else if (unreading)
        {
            shown -= step;
            if (shown <= 0f)
            {
                FinishUnreading();
            }
        }
    }

    void FinishReading()
    {
        shown = length;
        reading = false;
        onCompleteEvent.Invoke();
    }

    void FinishUnreading()
    {
        shown = 0f;
        unreading = false;
        onUndrawnEvent.Invoke();
    }

    /// <summary>Characters outside markup tags such as &lt;c=red&gt;; a &lt;quad=...&gt; sprite counts as one.</summary>
    static int VisibleLength(string s)
    {
        int count = 0;
        bool inTag = false;
        for (int i = 0; i < s.Length; i++)
        {
            char c = s[i];
            if (c == '<' && s.IndexOf('>', i) > i)
            {
                inTag = true;
                if (string.CompareOrdinal(s, i + 1, "quad=", 0, 5) == 0)
                {
                    count++;
                }
            }
            else if (c == '>' && inTag)
            {
                inTag = false;
            }
            else if (!inTag)
            {
                count++;
            }
        }
        return count;
    }
}
