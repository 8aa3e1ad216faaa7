/*
 * Receives animation events and plays or stops earthquake and reveal sounds by name.
 */
using UnityEngine;

public class HQShakeAnim : MonoBehaviour
{
	public void OnJumpStart()
	{
		AudioController.Play( "sfx_earthquake_jump" );
	}

	public void OnJumpEnd()
	{
		AudioController.Play( "sfx_earthquake_tremor" );
	}

	public void OnShake()
	{
		AudioController.Play( "sfx_earthquake_loop" );
	}

	public void OnShakeEnd()
	{
		// Stops by name the loop that OnShake started.
		AudioController.Stop( "sfx_earthquake_loop" );
	}

	public void OnReveal()
	{
		AudioController.Play( "Coyote Reveal" );
	}
}
