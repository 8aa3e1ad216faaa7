/*
 * Keeps a fixed set of inactive copies of a template and hands out the first free one. Start
 * clones the template poolSize times under the template's parent, then hides the template itself.
 * GetUsableObject scans in order, calls OnReused on the first reusable entry and returns it, or
 * returns null when none is free, since the pool never grows.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameObjectPool : MonoBehaviour
{

    public PoolableGameObject objectTemplate;

    public int poolSize = 25;

    List<PoolableGameObject> pool = new List<PoolableGameObject>();

    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < poolSize; i++)
        {

            GameObject ob = Instantiate(objectTemplate.gameObject, objectTemplate.gameObject.transform.parent);
            ob.SetActive(false);

            pool.Add(ob.GetComponent<PoolableGameObject>());

        }

        objectTemplate.gameObject.SetActive(false);
    }

    public GameObject GetUsableObject()
    {
        for (int i = 0; i < pool.Count; i++)
        {
            if (pool[i].GetReusable())
            {
                // found one
                pool[i].OnReused();

                return pool[i].gameObject;
            }

        }

        // no luck
        return null;
    }



}
