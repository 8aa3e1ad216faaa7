/*
 * Shows the level variant that matches the current delivery and hides the rest. Setup first
 * switches off the shared objects of every entry. It then activates each entry whose delivery
 * matches, along with its shared objects, and deactivates the other holders. If nothing matches,
 * entries with no delivery act as defaults and are activated. MultiLevelData.SetAsCurrentDelivery
 * stores a delivery and reruns Setup on the scene's manager.
 */
using System.Collections.Generic;
using UnityEngine;

public class MultiLevelManager : MonoBehaviour
{
    public List<MultiLevelData> levels = new List<MultiLevelData>();
    
    // Start is called before the first frame update
    void Start()
    {
        Setup(DataManager.GetCurrentDeliveryData());
    }

    public void Setup(OS1Delivery currentDelivery)
    {
        bool setData = false;
        // Everything shared is switched off first, so an object listed under several entries ends
        // up on if any activated entry lists it.
        for (int i = 0; i < levels.Count; i++)
        {
            if (levels[i].sharedGameObjects != null && levels[i].sharedGameObjects.Length > 0)
            {
                for (int j = 0; j < levels[i].sharedGameObjects.Length; j++)
                {
                    levels[i].sharedGameObjects[j].SetActive(false);
                }
            }
        }
        for (int i = 0; i < levels.Count; i++)
        {
            // Every matching entry is activated, not just the first. A null currentDelivery
            // matches entries whose deliveryData is null.
            if (levels[i].deliveryData == currentDelivery)
            {
                setData = true;
                levels[i].gameObjectHolder.SetActive(true);
                
                if (levels[i].sharedGameObjects != null && levels[i].sharedGameObjects.Length > 0)
                {
                    for (int j = 0; j < levels[i].sharedGameObjects.Length; j++)
                    {
                        levels[i].sharedGameObjects[j].SetActive(true);
                    }
                }
            }
            else
            {
                levels[i].gameObjectHolder.SetActive(false);
            }
        }

        // The default entries were deactivated by the loop above and are switched back on here.
        if (!setData)
        {
            for (int i = 0; i < levels.Count; i++)
            {
                if (levels[i].deliveryData == null)
                {
                    levels[i].gameObjectHolder.SetActive(true);
                    if (levels[i].sharedGameObjects != null && levels[i].sharedGameObjects.Length > 0)
                    {
                        for (int j = 0; j < levels[i].sharedGameObjects.Length; j++)
                        {
                            levels[i].sharedGameObjects[j].SetActive(true);
                        }
                    }
                }
            }
        }
    }
}

[System.Serializable]
public class MultiLevelData
{
    public OS1Delivery deliveryData;
    public GameObject gameObjectHolder;
    public GameObject[] sharedGameObjects;

    public void SetAsCurrentDelivery()
    {
        Debug.Log("Delivery Set");
        DataManager.SetCurrentDelivery(deliveryData);
        // Setup runs on whichever MultiLevelManager FindObjectOfType returns first.
        Object.FindObjectOfType<MultiLevelManager>().Setup(deliveryData);
    }
}
