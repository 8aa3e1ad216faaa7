/*
 * Keeps one impact ParticleSystem and one dust ParticleSystem alive across scene loads, and
 * registers itself as RM.particleManager in Start. Each request moves, uniformly scales and plays
 * the matching system. DustPuff first sets the system's start color from
 * RM.holeMovement.GetCurrentColor().
 */
using UnityEngine;

public class ParticleManager : MonoBehaviour {

	[SerializeField]
	private ParticleSystem p_Impact, p_DustPuff;

	void Start () {
		RM.particleManager = this;
	}

	void Awake(){
		DontDestroyOnLoad (gameObject);
	}

	public void Impact(Vector3 position, float scale){
		PlayParticle (p_Impact, position, scale);
	}
	public void DustPuff(Vector3 position, float scale){
		var main = p_DustPuff.main;
		main.startColor = RM.holeMovement.GetCurrentColor ();
		PlayParticle (p_DustPuff, position, scale);
	}

	private void PlayParticle(ParticleSystem p, Vector3 worldPos, float scale){
		
		p.transform.localScale = Vector3.one * scale;
		p.transform.position = worldPos;
		p.Play ();
	}
}
