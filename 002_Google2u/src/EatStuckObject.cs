/*
 * Lets tagged biters eat an object piece by piece: each new biter knocks one piece loose. After
 * two distinct biters, if the object is the one stuck in the top hole trigger, it is freed and
 * pushed down. Update re-enables this object's trigger colliders every frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class EatStuckObject : MonoBehaviour
{
    public string biterTag;
    private int piecesEaten = 0;
    private int pieces = 2;
    private List<GameObject> biters;
    public GameObject[] pieceObjects;
    public ParticleSystem biteParticles;
    public string blockThisBiter = string.Empty;

    void Start()
    {
        biters = new List<GameObject>();
    }

    void Update()
    {
        Collider[] colliders = GetComponents<Collider>();
        foreach (var c in colliders)
        {
            if (c.isTrigger)
            {
                c.enabled = true;
            }
        }
    }
    public void SetBlockThisBiter(string b)
    {
        blockThisBiter = b;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(biterTag))
        {
            // A biter counts once, and one named blockThisBiter is ignored.
            if (!biters.Contains(other.gameObject))
            {
                if (other.name != blockThisBiter)
                {
                    OnEatPiece(other.gameObject);
                }
            }
        }
    }

    void OnEatPiece(GameObject biter)
    {
        // Pieces are used in array order by piecesEaten; a null entry still counts as eaten.
        GameObject thisObj = pieceObjects[piecesEaten];
        if (thisObj != null)
        {
            thisObj.GetComponent<Rigidbody>().isKinematic = false;
            thisObj.GetComponent<Collider>().enabled = true;
            thisObj.GetComponent<Collider>().isTrigger = false;
            thisObj.GetComponent<FallState>().enabled = true;
            thisObj.transform.parent = null;
            // An upward push of 5 minus the piece's offset from the centre: a piece 1 unit to the
            // right at the same height gets (-1, 5, 0).
            thisObj.GetComponent<Rigidbody>().AddForce((Vector3.up * 5) - (thisObj.transform.position - transform.position), ForceMode.Impulse);
            thisObj.layer = 0;

            AudioController.Play("Bite");
            biteParticles.Play();
        }

        Debug.Log("Bit!");
        biters.Add(biter);
        piecesEaten += 1;
        if (piecesEaten >= pieces)
        {
            OnEaten();
        }
    }

    void OnEaten()
    {
        Debug.Log("Eaten!");
        if (GetComponent<FallState>().stickInHole)
        {
            // Releases only when the hole's stuck object is this one; the flag is cleared before
            // the hole is notified.
            if (RM.holeTriggerTop.objStuckInHole != null && object.Equals(RM.holeTriggerTop.objStuckInHole, this.gameObject))
            {
                GetComponent<FallState>().stickInHole = false;
                RM.holeTriggerTop.OnStuckObjectReleased();
                GetComponent<Rigidbody>().AddForce(-Vector3.up * 2, ForceMode.Impulse);
            }
               
        }
        
    }
}
