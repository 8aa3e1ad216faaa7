/*
 * Runs the ending shown on the security screens. Start sets up every cam and turns each one off.
 * For Anthropology or Biology, SetTVOff turns three screens on, with only the chosen channel on
 * its live render camera. It then animates that channel off, so HQSecurityCam ends the level. It
 * also moves camHolder to that TV, lights the scene, plays the cutscene, swaps music for a cue and
 * dims the ambient light.
 */
using UnityEngine;
using System.Collections.Generic;
using Sirenix.OdinInspector;

public class HQSecurityTV : MonoBehaviour
{
	public enum Channel { None, Outside, Anthropology, Biology }

	public LightManager lightManager;
	public Color colorOn;
	public Color colorOff;
	public Texture2D textureStatic;

	public Transform camHolder;

	public GameCutscene cutscene;
	public Light sceneLight;
	public GameObject bg;

	public List<HQSecurityCam> cams = new List<HQSecurityCam>();

	private void Start()
	{
		this.bg.SetActive(false);
		this.sceneLight.enabled = false;
		for( int i = 0; i < cams.Count; i++ )
		{
			cams[i].Setup( this );
			cams[i].Set( false, false, false );
		}
	}
	public void SetTVOff( Channel c )
	{
		switch( c )
		{
			// None and Outside turn no screens on before the chosen one is switched off.
			case Channel.None:
				
				break;

			case Channel.Outside:

				break;

			case Channel.Anthropology:
				GetCam(Channel.Anthropology).Set( true, false, true );
				GetCam(Channel.Biology).Set( true, false, false );
				GetCam(Channel.Outside).Set( true, false, false );
				break;

			case Channel.Biology:
				GetCam(Channel.Anthropology).Set( true, false, false );
				GetCam(Channel.Biology).Set( true, false, true );
				GetCam(Channel.Outside).Set( true, false, false );
				break;
		}

		// Animating off starts the sequence that ends in ForceLevelComplete.
		HQSecurityCam cam = GetCam( c );
		cam.Set( false, true, true );
		camHolder.position = cam.GetCamPosition();

		this.sceneLight.enabled = true;
		cutscene.OnPlay();

		RM.musicManager.StopMusic();
		AudioController.Play( "Conspiracy Cue" );

		this.bg.SetActive(true);

		// The light manager is optional.
		if( this.lightManager )
			this.lightManager.SetAmbientColor( LightManager.LightType.Dim, false, 0 );
	}

	[Button]
	[DisableInEditorMode()]
	public void SetChannelBio()
	{
		SetTVOff( Channel.Biology );
	}

	[Button]
	[DisableInEditorMode()]
	public void SetChannelAnthro()
	{
		SetTVOff( Channel.Anthropology );
	}

	private HQSecurityCam GetCam( Channel c )
	{
		// Returns the first cam on that channel, or null if none matches.
		for( int i = 0; i < cams.Count; i++ )
		{
			if( cams[i].channel == c )
				return cams[i];
		}

		return null;
	}
}
