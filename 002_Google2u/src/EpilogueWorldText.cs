/*
 * Shows a credits entry in world space and fades it by distance to the camera holder. Start builds
 * the markup text once. Update sets the alpha each frame and rebuilds the mesh only when the alpha
 * has changed. In the editor, selecting the object refreshes the text and renames it.
 */
using UnityEngine;

public class EpilogueWorldText : MonoBehaviour {
    private SuperTextMesh _stm;
    private Color _startColor, _currentColor;
    private Vector2 _nearFadeBounds = new Vector2(2, 3), _farFadeBounds = new Vector2(15, 17);
    private float _lastAlpha;
    [TextArea]
    public string creditsTitle;
    [TextArea]
    public string creditsNames;
    private float _creditsTitleSize = 0.66f;

    void Start()
    {
        _stm = GetComponent<SuperTextMesh>();
        _startColor = _stm.color;
        _currentColor = _startColor;

        UpdateSTMText();
    }

    void Update()
    {
        float distance = Vector3.Distance(transform.position, RM.mainCameraHolder.position);
        float alpha = 1f;

        // Alpha is 1 between 3 and 15 units. Beyond 15 it falls to 0 at 17, so 16 gives 0.5. Below
        // 3 it falls to 0 at 2, so 2.5 gives 0.5.
        if (distance > _farFadeBounds.x)
        {
            alpha = Mathf.InverseLerp(_farFadeBounds.y, _farFadeBounds.x, distance);
        }
        else if(distance < _nearFadeBounds.y)
        {
            alpha = Mathf.InverseLerp(_nearFadeBounds.x, _nearFadeBounds.y, distance);
        }

        _currentColor.a = alpha;
        _stm.color = _currentColor;

        if (!Mathf.Approximately(_lastAlpha, alpha))
        {
            _stm.Rebuild();
        }

        _lastAlpha = alpha;
    }

    void UpdateSTMText()
    {
        if (_stm == null)
            _stm = GetComponent<SuperTextMesh>();

        _stm.text = GetCreditsString();
        _stm.Rebuild();
    }

    string GetCreditsString()
    {
        return string.Format("<w=wander><size={0}>{1}</size>\n{2}", _creditsTitleSize, creditsTitle, creditsNames);
    }

    void OnDrawGizmosSelected()
    {
        // Outside play mode Start does not run, so the text is refreshed here instead.
        if(!Application.isPlaying)
        {
            UpdateSTMText();
        }

        name = "CreditsText_" + creditsTitle;
    }
}
