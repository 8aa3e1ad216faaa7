/*
 * Holds an inspector-assigned event named OnWaterStay, which this class never invokes itself.
 */
using UnityEngine;
using UnityEngine.Events;

public class WaterBlastListener : MonoBehaviour
{
    public UnityEvent OnWaterStay;
}
