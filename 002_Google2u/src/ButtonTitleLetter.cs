/*
 * A title letter that drifts by Perlin noise around its start position until hit, then falls under
 * physics with a random sound, push and spin.
 */
using UnityEngine;

public class ButtonTitleLetter : MonoBehaviour
{  
    Vector3 startPosition;
  
     public string sound = "Pop";

    float hitForce = 1;

    string[] sounds = { "Pop", "Pop", "Crow", "Chicken", "Tick", "Squeek", "Dog Bark", "Trash Toss" };

    public float noiseAmt = 0.2f;
    public float noiseSpeed = 0.5f;
    float seed;

	void Start ()
	{
	    startPosition = transform.localPosition;
        seed = UnityEngine.Random.Range(-9999f, 99999f);
	}

    bool _wasHit = false;

    void Update()
    {
        if (!_wasHit)
        {
            // Each axis samples its own noise row (seed, +100, +200) so they move independently;
            // PerlinNoise gives roughly 0 to 1, so offsets lie mostly between 0 and noiseAmt.
            transform.localPosition = startPosition + new Vector3(
                Mathf.PerlinNoise(Time.time*noiseSpeed, seed) * noiseAmt,
                Mathf.PerlinNoise(Time.time*noiseSpeed, seed+100) * noiseAmt,
                Mathf.PerlinNoise(Time.time*noiseSpeed, seed+200) * noiseAmt);
        }
    }

    public void OnHit()
    {
        // Only a kinematic body reacts, so a letter already knocked loose ignores later hits.
        if (GetComponent<Rigidbody>().isKinematic)
        {
            AudioController.Play(sounds[UnityEngine.Random.Range(0, sounds.Length)]);
            GetComponent<Rigidbody>().isKinematic = false;
            Vector3 dir = (transform.position - RM.mainCameraHolder.position).normalized;
            // The push is hitForce plus a random share of it; hitForce 1 gives 1 to 2, away from
            // the camera holder.
            GetComponent<Rigidbody>().AddForce(dir * (hitForce + UnityEngine.Random.Range(0, hitForce)), ForceMode.VelocityChange);
            GetComponent<Rigidbody>().AddTorque(UnityEngine.Random.onUnitSphere * UnityEngine.Random.Range(1f, 20f));
            DestroyImmediate(GetComponent<CursorHotspot>());
            // Stops the noise in Update so physics alone moves the letter.
            _wasHit = true;
        }
    }
}
