/*
 * Fires the inspector's enter, stay and exit UnityEvents when a collider whose tag is listed in
 * tags touches this trigger. It hides its own mesh at Start, so the volume can be placed visibly
 * while editing. With onlyOnce, the first matching enter blocks every later enter, stay and exit
 * event, which is why the exit event is hidden in the inspector in that case.
 */
using Sirenix.OdinInspector;
using UnityEngine.Events;
using UnityEngine;

public class PropTriggerEvent : MonoBehaviour
{
    public UnityEvent triggerEnterEvent;
    public System.Action onEnterAction;

    public UnityEvent triggerStayEvent;
    public System.Action onStayAction;

    [HideIf("onlyOnce", true)]
    public UnityEvent triggerExitEvent;
    public System.Action onExitAction;

    /// <summary>
    /// A collider must match one of these tags; an empty array matches nothing.
    /// </summary>
    public string[] tags;

    public bool onlyOnce;
    bool used;

    void Start()
    {
        MeshRenderer mr = GetComponent<MeshRenderer>();
        if (mr)
        {
            mr.enabled = false;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (onlyOnce && used)
        {
            return;
        }

        if (CheckTags(other))
        {
            triggerEnterEvent.SafeInvoke();

            if (onlyOnce)
            {
                used = true;
            }
        }
    }
    /// <summary>
    /// This fires on every physics step while a matching collider stays inside.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        if (onlyOnce && used)
        {
            return;
        }

        if (CheckTags(other))
        {
            triggerStayEvent.SafeInvoke();
        }
    }
    void OnTriggerExit(Collider other)
    {
        if (onlyOnce && used)
        {
            return;
        }

        if (CheckTags(other))
        {
           triggerExitEvent.SafeInvoke();
        }
    }

    /// <summary>
    /// Returns true if any listed tag matches; the loop runs to the end even after a match.
    /// </summary>
    bool CheckTags(Collider other)
    {
        bool trigger = false;
        for (int i = 0; i < tags.Length; i++)
        {
            if (other.CompareTag(tags[i]))
            {
                trigger = true;
            }
        }

        return trigger;
    }
}
