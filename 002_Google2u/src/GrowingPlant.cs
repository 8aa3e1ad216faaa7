/*
 * Each AddWet call either raises the plant by plantGrowSpeed until it regains its original world
 * height, or, once there, grows every fruit and drops the full ones. Start records that height,
 * lowers the plant to plantStartY and shrinks the fruits to zero, taking the first fruit's x scale
 * as the size limit.
 */
using UnityEngine;

public class GrowingPlant : MonoBehaviour
{
    public Transform[] fruits;
    public float fruitGrowFactor = 1.1f;
    private float maxFruitScale;
    public Transform plant;
    public float plantStartY;
    private float plantOrigY;
    public float plantGrowSpeed;

    private void Start()
    {
        plantOrigY = plant.position.y;

        Vector3 plantPos = plant.position;
        plantPos.y = plantStartY;
        plant.position = plantPos;
        maxFruitScale = fruits[0].localScale.x;
        foreach(Transform t in fruits)
        {
            t.localScale = new Vector3(0, 0, 0);
        }
    }

    public void AddWet()
    {
        if (plant.position.y >= plantOrigY)
        {
            Vector3 plantPos = plant.position;
            plantPos.y = plantOrigY;
            plant.position = plantPos;

            foreach (Transform t in fruits)
            {
                print("Magnitude: " + t.localScale.magnitude);
                // The check comes before the add, so fruit can overshoot: with limit 1 and the
                // default factor 1.1, a fruit goes from 0 to 1.1, then drops on the next call.
                if (t.localScale.x < maxFruitScale)
                {
                    t.localScale += new Vector3(fruitGrowFactor, fruitGrowFactor, fruitGrowFactor);
                }
                else
                {
                    print("Dropping fruit");
                    t.GetComponent<Rigidbody>().isKinematic = false;
                    AudioController.Play("Pop");
                }
            }
        }
        else
        {
            Vector3 plantPos = plant.position;
            plantPos.y += plantGrowSpeed;
            plant.position = plantPos;
        }
    }
}
