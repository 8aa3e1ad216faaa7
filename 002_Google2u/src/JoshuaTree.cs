/*
 * On the first OnBurned call, starts the music and releases the leaves one at a time, 0.34 s
 * apart. Each leaf gets a Burning component if it lacks one, becomes a non-kinematic body pushed
 * away from the tree with a random spin, and is unparented so it no longer follows the tree.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class JoshuaTree : MonoBehaviour
{
    public GameObject[] leaves;

    bool released = false;
    float timeBetweenRelease = .34f;

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnBurned()
    {
        if(released == false)
        {
            RM.musicManager.StartMusic();
            StartCoroutine(ReleaseLeaves());
        }
    }

    IEnumerator ReleaseLeaves()
    {
        // Set when the coroutine starts, so any later OnBurned call is ignored.
        released = true;
        for(int i=0; i<leaves.Length; i++)
        {
            if(leaves[i].GetComponent<Burning>() == null)
            {
                leaves[i].AddComponent<Burning>();
            }
            leaves[i].GetComponent<Rigidbody>().isKinematic = false;
            leaves[i].GetComponent<Rigidbody>().AddForce((leaves[i].transform.position - transform.position).normalized * 2f, ForceMode.VelocityChange);
            leaves[i].GetComponent<Rigidbody>().AddTorque(UnityEngine.Random.onUnitSphere * 2f);
            leaves[i].transform.parent = null;
            yield return new WaitForSeconds(timeBetweenRelease);
        }
    }
}
