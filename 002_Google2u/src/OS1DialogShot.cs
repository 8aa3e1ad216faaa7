/*
 * Tags a camera shot with a shotID and triggers its required ButtonToCam component; UpdateName
 * renames the GameObject to DialogShot_ followed by the ID.
 */
using UnityEngine;

[RequireComponent(typeof(ButtonToCam))]
public class OS1DialogShot : MonoBehaviour
{
    [HideInInspector]
    public string shotID = string.Empty;

    private ButtonToCam btc;

    public ButtonToCam BTC
    {
        get
        {
            // Caches the component on first access; Unity's bool check also treats a destroyed
            // component as missing.
            if (!btc)
            {
                btc = GetComponent<ButtonToCam>();
            }
            return btc;
        }
    }

    public void DoBtc()
    {
        BTC.Do();
    }

    public void UpdateName()
    {
        string name = "DialogShot_";
        name += shotID;
        gameObject.name = name;
    }

}
