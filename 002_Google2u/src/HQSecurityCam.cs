/*
 * Holds one screen's settings inside HQSecurityTV's cams list. Setup must run before Set, since it
 * stores the manager and the TV's third material. Set with animate false switches at once: on
 * shows the live render texture or a still texture tinted colorOn, and off clears it. Animating on
 * also switches at once. Animating off runs a timed sequence on the manager: static, a fade, then
 * level completion.
 */
using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class HQSecurityCam
{
	public HQSecurityTV.Channel channel;
	public Renderer tv;
	private Material tvMat;

	public Texture2D texture;
	public Texture renderTex;
	public Camera renderTexCam;
	public UnityEngine.Events.UnityEvent onTurnOn;

	private HQSecurityTV _manager;

	private const string ID_TEXTURE = "_Texture";
	private const string ID_COLOR = "_Tint";
	private const float TIME_PREDELAY = 2f;
	private const float TIME_STATIC = 2f;
	private const float TIME_ENDDELAY = 0.8f;

	public void Setup(HQSecurityTV manager)
	{
		this._manager = manager;
		// Needs at least three materials on the renderer; index 2 is the screen.
		tvMat = tv.materials[2];
	}

	public Vector3 GetCamPosition()
	{
		return tv.transform.position;
	}

	public void Set( bool on, bool animate, bool useRenderCam )
	{
		if( animate )
		{
			if( on )
			{
				Set( true, false, useRenderCam );
			}
			else
			{
				// Run on the manager because this class is not a MonoBehaviour and cannot host
				// coroutines.
				_manager.StartCoroutine( SetOffRoutine() );
			}
		}
		else
		{
			if( on )
			{
				// The camera and onTurnOn fire only when the live feed is requested and a camera
				// is assigned.
				if( useRenderCam && renderTexCam != null )
				{
					renderTexCam.enabled = true;
					onTurnOn.SafeInvoke();
				}

				tvMat.SetColor( ID_COLOR, _manager.colorOn );
				tvMat.SetTexture( ID_TEXTURE, useRenderCam ? renderTex : texture );
			}
			else
			{
				tvMat.SetColor( ID_COLOR, _manager.colorOff );
				tvMat.SetTexture( ID_TEXTURE, null );
			}
		}
	}

	private IEnumerator SetOffRoutine()
	{
		float timer = 0;
		float timerMax = 0;
		yield return new WaitForSeconds( TIME_PREDELAY );

		tvMat.SetColor( ID_COLOR, Color.white );
		tvMat.SetTexture( ID_TEXTURE, _manager.textureStatic );

		AudioObject _staticLoop = AudioController.Play( "Static" );
		timerMax = TIME_STATIC;
		timer = 0;
		Vector2 offset = tvMat.GetTextureOffset( ID_TEXTURE );

		while( timer < timerMax )
		{
			// Scrolls the static texture 4 units per second in x and 1 in y.
			offset += new Vector2( 1f, 0.25f ) * 4f * Time.deltaTime;
			tvMat.SetTextureOffset( ID_TEXTURE, offset );
			yield return 0;
			timer += 1f * Time.deltaTime;
		}

		_staticLoop.Stop();
		AudioController.Play( "TV Off" );

		tvMat.SetTexture( ID_TEXTURE, null );
		timerMax = 0.6f;
		timer = 0;

		while( timer < timerMax )
		{
			// Fades from white to colorOff over 0.6 seconds.
			tvMat.SetColor( ID_COLOR, Color.Lerp( Color.white, _manager.colorOff, TorvaBexEasing.EaseOutExpo( 0, 1, timer / timerMax ) ) );
			yield return 0;
			timer += 1f * Time.deltaTime;
		}

		yield return new WaitForSeconds( TIME_ENDDELAY );

		// Roughly 2 + 2 + 0.6 + 0.8 = 5.4 seconds after the call, the level is forced complete.
		RM.levelSettings.ForceLevelComplete();
	}
}
