/*
 * Spawns numBirds children cloned from birdTemplate, each with a random offset inside a sphere of
 * radius randomBirdSpread and a random spline lead of up to randomBirdDistance. Each frame it
 * advances one shared spline parameter by flockSpeed per second and places every bird from it.
 */
using UnityEngine;

public class TinyBirdFlock : MonoBehaviour
{
    public Spline flockSpline;
    public GameObject birdTemplate;
    TinyBird[] birds;
    float splineT;
    public float startT = 0;
    public int numBirds = 5;
    public float flockSpeed = 1.0f;

    public float randomBirdSpread = 2;
    public float randomBirdDistance = 0.1f;

	void Start ()
    {
        birds = new TinyBird[numBirds];

        // The template is active only while cloning, so the clones start active and the template
        // itself stays hidden.
        birdTemplate.SetActive(true);
        for (int i = 0; i < birds.Length; i++)
        {
            birds[i] = Instantiate(birdTemplate).GetComponent<TinyBird>();
            birds[i].transform.SetParent(transform);
            birds[i].positionOffset = Random.insideUnitSphere * randomBirdSpread;
            birds[i].tOffset = Random.Range(0f, 1f) * randomBirdDistance;
            birds[i].transform.localScale = birdTemplate.transform.localScale;
        }
        birdTemplate.SetActive(false);

        splineT = startT;
    }
	
	void Update ()
    {
        splineT += flockSpeed * Time.deltaTime;

        // The wrap sets the parameter to 0 and drops the overshoot, so with flockSpeed 1 a lap
        // takes about one second.
        if (splineT > 1.0f)
        {
            splineT = 0;
        }

        for (int i = 0; i < birds.Length; i++)
        {
            birds[i].SetPosition(flockSpline, splineT);
        }
    }
}
