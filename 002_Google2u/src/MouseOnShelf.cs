/*
 * Catches the first collider tagged mouse that enters the trigger. That mouse is made kinematic,
 * placed at animStartPoint, moved by iTween to animEndPoint over animTime, and then handed back to
 * physics. Later entries are ignored because the mouse field stays set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MouseOnShelf : MonoBehaviour
{
    GameObject mouse;

    public Transform animStartPoint;
    public Transform animEndPoint;
    public float animTime = 1f;

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerEnter(Collider other)
    {
        if (mouse == null && other.CompareTag("mouse"))
        {
            mouse = other.gameObject;
            OnCollectMouse();
        }
    }

    void OnCollectMouse()
    {
        print("Collected mouse!");

        // Kinematic keeps physics from moving the body during the tween; AnimateMouse clears it
        // again after animTime.
        mouse.GetComponent<Rigidbody>().isKinematic = true;
        mouse.transform.position = animStartPoint.position;

        StartCoroutine(AnimateMouse());
    }

    IEnumerator AnimateMouse()
    {
        iTween.MoveTo(mouse, iTween.Hash("position", animEndPoint.position, "time", animTime, "easetype", iTween.EaseType.easeInOutQuad));
        yield return new WaitForSeconds(animTime);
        mouse.GetComponent<Rigidbody>().isKinematic = false;
    }

    private void OnDrawGizmos()
    {
        // Gizmos are drawn only when both points are assigned, so unassigned points cause no
        // errors in the editor.
        if(animStartPoint && animEndPoint)
        {
            Gizmos.DrawWireSphere(animStartPoint.position, 0.1f);
            Gizmos.DrawWireSphere(animEndPoint.position, 0.1f);
            Gizmos.DrawLine(animStartPoint.position, animEndPoint.position);
        }
    }
}
