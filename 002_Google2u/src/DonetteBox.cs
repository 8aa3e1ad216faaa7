/*
 * When the box enters a trigger tagged "hole" while the hole's scale is above 0.5, it dumps its
 * contents once. The lid swings open 145 degrees and bounces shut, sounds and particles play, and
 * the box hops upward. Each content prefab is spawned at launchPoint a tenth of a second apart and
 * registered with the game as a collectible.
 */
using UnityEngine;
using System.Collections;

public class DonetteBox : MonoBehaviour {

	public GameObject[] contents;
	public GameObject boxTop;
	public Transform launchPoint;
	bool dumped;
	public float launchSpeed;
	public float jumpForce;
	public ParticleSystem particles;
	const float DUMP_ANIM_TIME = 0.4f;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void OnTriggerEnter(Collider other){
		if(!dumped && other.CompareTag("hole") && RM.holeScale.GetScale() > .5f){
			// The flag is set before the coroutine starts, so later trigger entries cannot start a
			// second dump.
			dumped = true;
			StartCoroutine(Dump());
		}
	}

	IEnumerator Dump(){
		iTween.RotateAdd(boxTop, iTween.Hash("x", 145f, "time", DUMP_ANIM_TIME, "easetype", iTween.EaseType.easeOutQuad, "islocal", true));
		// Closing starts 0.05 s after the 0.4 s opening rotation ends, so at 0.45 s.
		Invoke("CloseBoxTop", 0.05f + DUMP_ANIM_TIME);
		AudioController.Play("Wooden Toy");
		AudioController.Play("Trash Toss");
		GetComponent<Rigidbody>().AddForce(Vector3.up * jumpForce, ForceMode.VelocityChange);

		particles.Play();

		for(var i = 0; i < contents.Length; i++){
			AudioController.Play("Pop");
			GameObject g = Instantiate(contents[i], launchPoint.position, Random.rotation);
			RM.game.AddCollectible(g.GetComponent<FallState>());
			g.GetComponent<Rigidbody>().AddForce(launchPoint.eulerAngles * launchSpeed);
			yield return new WaitForSeconds(0.1f);
		}
	}

	void CloseBoxTop(){
		iTween.RotateAdd(boxTop, iTween.Hash("x", -145f, "time", 0.8f, "easetype", iTween.EaseType.easeOutBounce, "islocal", true));
	}
}
