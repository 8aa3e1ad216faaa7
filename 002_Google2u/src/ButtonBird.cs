/*
 * One-shot button. The first Do frees item to physics and unparents it. After 0.65 seconds the
 * bird rises by 5 and its speed becomes 6. After timeBeforeGoBack more seconds, lastCam is
 * triggered and toHide and toShow are switched off and on. The spent flag makes later Do calls do
 * nothing.
 */
using UnityEngine;

public class ButtonBird : Button
{
    public Rigidbody item;
    public ButtonCameraSwap lastCam;
    public Bird bird;

    public float timeBeforeGoBack;

    bool spent = false;

    public Transform[] toHide;
    public Transform[] toShow;

    public override void Do()
    {
        if (!spent)
        {
            DropItem();
        }
    }

    void DropItem()
    {
        item.isKinematic = false;
        item.transform.parent = null;
        Invoke("FlyAway", .65f);
        spent = true;
    }

    void FlyAway()
    {
        bird.height += 5;
        bird.speed = 6;

        Invoke("GoBack", timeBeforeGoBack);
    }

    void GoBack()
    {
        lastCam.Do();

        foreach (Transform t in toHide)
        {
            t.gameObject.SetActive(false);
        }

        foreach (Transform t in toShow)
        {
            t.gameObject.SetActive(true);
        }
    }
}
