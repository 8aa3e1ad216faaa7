/*
 * The first Do moves the button transform by yDist along y over time seconds with an ease-out
 * tween; later calls do nothing.
 */
using UnityEngine;

public class ButtonCassettePlayer : Button {

    public Transform button;
    public Transform arms;

    public float yDist;
    public float time;

    bool spent = false;

    public void Start()
    {
        print(" I WOKE UP");
    }

    public override void Do()
    {
        if (!spent)
        {
            iTween.MoveAdd(button.gameObject, iTween.Hash("y", yDist, "time", time, "easetype", iTween.EaseType.easeOutExpo));
            spent = true;
        }
    }


}
