/*
 * A button whose first press completes the level, freezes the hole and shrinks it to zero scale;
 * later presses do nothing until Reset clears the flag.
 */
using UnityEngine;

public class ButtonLevelComplete : Button
{
    bool used = false;

    public override void Do()
    {
        if (!used)
        {
            RM.sceneManager.OnLevelComplete();
            RM.holeMovement.DisableMovement(true);
            RM.holeScale.ChangeScale(HoleScale.ScaleAction.zero, 1);
            used = true;
        }
    }

    public void Reset()
    {
        used = false;
    }
}
