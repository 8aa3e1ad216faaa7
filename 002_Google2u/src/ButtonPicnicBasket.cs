/*
 * The first Do turns the lid by -rotAmount degrees about z with a bouncing tween and plays "Trash
 * Toss". It also disables this collider, so the button cannot be hit again.
 */
using UnityEngine;

public class ButtonPicnicBasket : Button {

    public Transform lid;

    public float time;
    public float rotAmount;

    bool spent = false;

    public override void Do()
    {
        if (!spent)
        {
            OpenLid();
        }
    }

    void OpenLid ()
    {
        iTween.RotateAdd(lid.gameObject, iTween.Hash("time", time, "z", -rotAmount, "easetype", iTween.EaseType.easeOutBounce));
        spent = true;
        GetComponent<Collider>().enabled = false;

        AudioController.Play("Trash Toss");
    }
}
