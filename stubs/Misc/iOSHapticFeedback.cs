// Stand-in for the iOS haptic feedback asset's component (not the asset's code). There is no device here:
// it keeps its settings as state.
using UnityEngine;

public class iOSHapticFeedback : MonoBehaviour
{
    public enum iOSFeedbackType
    {
        SelectionChange,
        ImpactLight,
        ImpactMedium,
        ImpactHeavy,
        Success,
        Warning,
        Failure,
        None,
    }

    /// <summary>Which feedback types the game prepares (all by default).</summary>
    [System.Serializable]
    public class iOSFeedbackTypeSettings
    {
    }

    public iOSFeedbackTypeSettings usedFeedbackTypes = new iOSFeedbackTypeSettings();
    public bool debug;
}
