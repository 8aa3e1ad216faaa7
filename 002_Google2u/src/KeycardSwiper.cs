/*
 * Drives a keycard reader's material and indicator lights. Each light blends between color A and
 * color B by a value. While idle, Update flickers the lights from transparent keycard color toward
 * keycard color with a sine. OnKeycardSuccess stops the flicker for good, beeps 4 times and ends
 * on green. OnKeycardFailure beeps 7 times in white, then restores color A and resumes the
 * flicker.
 */
using UnityEngine;
using System.Collections;

public class KeycardSwiper : MonoBehaviour
{
	public Color keycardbaseColor;
	public Color keycardColor;
	/// <summary>
	/// keycardColor with alpha 0, so the idle flicker fades the light in and out.
	/// </summary>
	private Color keycardColorClear;

	public Renderer swiperRenderer;
	private Material swiperMat;
	public IndicatorLight[] lights;
	bool updateLightFlicker = true;

	void Start()
	{
		keycardColorClear = keycardColor;
		keycardColorClear.a = 0;
		// The reader body is the fourth material slot.
		swiperMat = swiperRenderer.materials[3];
		SetColor( keycardbaseColor );
		SetLightsColor( true, keycardColor );
		SetLights( 0f, true );
	}

	void Update () {
		if (updateLightFlicker){
			SetLightsColor( true, keycardColorClear );
			SetLightsColor( false, keycardColor );
			// The sine is mapped into 0..0.75, so the idle lights never reach full color B.
			SetLights( Mathf.Lerp( 0f, 0.75f, Utils.GetSineValue( 18, true, 1f, this.GetHashCode() ) ), true );
		}
	}

	[Sirenix.OdinInspector.Button]
	public void OnKeycardSuccess()
	{
		StartCoroutine( SuccessRoutine() );
	}

	[Sirenix.OdinInspector.Button]
	public void OnKeycardFailure()
	{
		StartCoroutine( FailureRoutine() );
	}

	IEnumerator SuccessRoutine()
	{
		updateLightFlicker = false;
		SetLightsColor( true, keycardColor );
		SetLightsColor( false, Color.green );

		int beeps = 4;

		for( int i = 0; i < beeps; i++ )
		{
			AudioController.Play( "Beep", 0.75f, 0, 0 );
			// Snapping to 0 and then targeting 1 makes each beep restart the blend from color A to
			// color B.
			SetLights( 0f, true );
			SetLights( 1f, false );
			yield return new WaitForSeconds( 0.1f );
		}
		AudioController.Play("Tech Success");
	}

	IEnumerator FailureRoutine()
	{
		updateLightFlicker = false;
		SetLightsColor( true, Utils.MakeColorClear( Color.white ) );
		SetLightsColor( false, Color.white );

		int beeps = 7;

		for( int i = 0; i < beeps; i++ )
		{
			AudioController.Play( "Beep" );
			SetLights( 0f, true );
			SetLights( 1f, false );
			yield return new WaitForSeconds( 0.1f );
		}

		// Color B stays white here until Update sets it back to keycardColor once the flicker
		// resumes.
		SetLightsColor( true, keycardColor );
		SetLights( 0f, false );
		updateLightFlicker = true;
	}

	void SetLights( float val, bool force )
	{
		for( int i = 0; i < lights.Length; i++ )
		{
			if( force )
			{
				// Setting both current and target makes the change immediate; otherwise the light
				// moves toward the target.
				lights[i].SetCurrentColor( val );
				lights[i].SetTargetColor( val );
			}
			else
			{
				lights[i].SetTargetColor( val );
			}
		}
	}

	void SetLightsColor( bool mainColor, Color c )
	{
		for( int i = 0; i < lights.Length; i++ )
		{
			if( mainColor )
				lights[i].SetColorA( c );
			else
				lights[i].SetColorB( c );
		}
	}

	void SetColor( Color c )
	{
		swiperMat.SetColor( "_Color", c );
	}
}
