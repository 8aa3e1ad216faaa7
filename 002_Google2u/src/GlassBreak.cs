/*
 * Swaps an intact pane for loose shards: Start shows only the pane, and the first Break hides it,
 * shows the shards, plays the sound if one is set and pushes each shard once.
 */
using UnityEngine;

public class GlassBreak : MonoBehaviour
{
    public GameObject[] shards;
    public GameObject pane;
    public string breakSound;
    public Vector3 forceDir;

    bool _broken;
    // Start is called before the first frame update
    void Start()
    {
        SetShardsActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void Break()
    {
        if (!_broken)
        {
            _broken = true;
            SetShardsActive(true);
            if (breakSound != string.Empty)
            {
                AudioController.Play(breakSound);
            }
            for (int i = 0; i < shards.Length; i++)
            {
                // The impulse acts at the pane centre rather than at each shard's own centre, so
                // shards away from that point also spin.
                shards[i].GetComponent<Rigidbody>().AddForceAtPosition(forceDir, pane.transform.position, ForceMode.Impulse);
            }
        }
    }
    void SetShardsActive(bool active)
    {
        pane.SetActive(!active);
        for (int i = 0; i < shards.Length; i++)
        {
            shards[i].SetActive(active);
        }
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.DrawRay(pane.transform.position, forceDir);
    }
}
