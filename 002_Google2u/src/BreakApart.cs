/*
 * Splits an object into two smaller copies of itself when a collider tagged breakerTag enters its
 * trigger, but only after a two-second settle period. Each copy runs Start again, so it waits its
 * own settle period before it can break. Pressing B in debug mode breaks it at once.
 */
using UnityEngine;

public class BreakApart : MonoBehaviour
{
    public string breakerTag;
    private bool broken;
    private bool settled = false;
    private float settleTimer;
    private float settleTimerMax = 2f;

    void Start()
    {
        settleTimer = settleTimerMax;
        gameObject.layer = 0;
    }

    void Update()
    {
        if (settleTimer > 0)
        {
            settleTimer -= 1 * Time.deltaTime;
        }
        else
        {
            // Trigger contacts before this point are ignored, so freshly spawned copies that
            // overlap the breaker don't split straight away.
            settled = true;
        }

        if (Globals.debugMode && Input.GetKeyDown(KeyCode.B))
        {
            Break();
        }
    }

    void OnTriggerEnter(Collider c)
    {
        if (settled)
        {
            if (!broken && c.CompareTag(breakerTag))
            {
                print(gameObject.name + " break");
                Break();
            }
        }
    }

    void Break()
    {
        // Shrinking before cloning makes both copies inherit the smaller scale. Starting from x =
        // 1 the scale goes 0.75, 0.56, 0.42, 0.32, 0.24, so the object splits four times and the
        // fifth break only destroys it.
        transform.localScale *= 0.75f;

        if (transform.localScale.x > 0.25f)
        {
            int amountOfSpawns = 2;
            for (int i = 0; i < amountOfSpawns; i++)
            {
                GameObject lg = Instantiate(gameObject, transform.position, transform.rotation);
                lg.SetActive(true);
            }
        }

        Destroy(gameObject);
        broken = true;
    }
}
