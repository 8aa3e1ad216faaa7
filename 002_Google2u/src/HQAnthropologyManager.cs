/*
 * Runs a lab puzzle from electricity charge through a rotator spin to rocket and alarm events.
 * While a hole holding water stays in the electricity trigger, `_charging` fills a 0 to 1 charge.
 * Once the charge passes 0.9, `SetLabRotator` starts a spring-driven spin. After 360 accumulated
 * degrees the spin stops and eases back to the start rotation. While spinning, the firework
 * dispenser may spawn only inside an angle window. Rocket callbacks raise the alarm, lower the
 * door and explode the monitor, and `_alarmSet` and `_hasDestroyedMonitor` gate the later steps.
 */
using UnityEngine;
using System.Collections;
using Sirenix.OdinInspector;

public class HQAnthropologyManager : MonoBehaviour
{
	public float labRotSpeed = 30;
	/// <summary>
	/// x is the upper and y the lower bound on the rotator's local y Euler angle, in degrees,
	/// checked in UpdateFireworkCanSpawn.
	/// </summary>
	public Vector2 fireworkDispensorRange = new Vector2( 0.4f, 0.15f );
	
	[Title("Rotator")]
	public Transform labRotator;
	public FireworkDispenser fireworkDispenser;

	private Quaternion _labStartRotation = Quaternion.identity;
	private float _rotAmountPerCycle = 360; // if the lab electricity rotator has rotated this much we need to stop charge it

	[Title("Electricity")]
	public IndicatorLight electricityIndicator;
	public IndicatorLight[] chargeIndicators;

	/// <summary>
	/// Kept in 0..1: it snaps to 1 above 0.9 while charging and clamps at 0 while draining.
	/// </summary>
	private float _chargeAmount;
	private bool _charging;
	public float chargeSpeed = 0.1f;

	public Transform labRotatorDoor;
	public GameObject[] enableOnDoorUp;
	private bool _doorUp = true;

	private float _labRotationSpinAmount = 0f;

	public Transform electricityMeter;

	private bool _labRotationOn = false;
	/// <summary>
	/// Eases between 0 and 1 and multiplies the spin speed, so the rotator ramps up and down
	/// instead of jumping.
	/// </summary>
	private SpringFloat labRotSpring = new SpringFloat( 10f, 1f );

	[Title("Alarms")]
	public HQAlarm alarm;
	private bool _alarmSet = false;
	private bool _hasDestroyedMonitor = false;
	public GameObject vent;
	public HQVentTrigger ventTrigger;
	public ParticleSystem ventSparkParticles;
	public HQVentTrigger monitorTrigger;
	public FracturedObject monitorFracturedObject;
	public ParticleSystem monitorExplosionParticles;

	public Animation speakerLeft;
	public Animation speakerRight;
	public ParticleSystem[] speakerParticles;
	public OS1DialogActor trashKingActor;

	private AudioObject _sfxElectricityLoop;

	private void Start()
	{
		// Captured so the rotator can ease back to this pose after each full cycle.
		_labStartRotation = labRotator.localRotation;
		// Spawning stays off until the rotator turns into the angle window; one firework is made
		// up front.
		fireworkDispenser.canSpawnFirework = false;
		fireworkDispenser.CreateFirework();
		// Hidden until the first rocket hits the vent (see FirstRocketRoutine).
		ventTrigger.gameObject.SetActive( false );
		// `_doorUp` already starts true, so this only sets the enableOnDoorUp objects and plays no
		// ease.
		SetDoor(true);
	}

	private void Update()
	{
		labRotSpring.TargetValue = _labRotationOn ? 1 : 0;
		labRotSpring.Update();

		Vector3 rot = labRotator.localRotation.eulerAngles;
		// Degrees this frame. With labRotSpeed 30 and the spring at 1, a 360-degree cycle takes 12
		// seconds.
		float change = labRotSpring.CurrentValue * Time.deltaTime * labRotSpeed;
		rot.y += change;
		_labRotationSpinAmount += Mathf.Abs( change );
		labRotator.localRotation = Quaternion.Euler( rot );

		// if the lab electricity rotator has rotated this much we need to stop charge it
		if( _labRotationSpinAmount >= _rotAmountPerCycle )
		{
			// Also zeroes the spin counter; the spring is cleared fully so no leftover velocity
			// fights the ease back.
			SetLabRotator( false );
			_labRotationSpinAmount = 0;
			labRotSpring.TargetValue = 0;
			labRotSpring.CurrentVelocity = 0;
			labRotSpring.CurrentValue = 0;

			TorvaBexEasing.EaseLocalRotation( labRotator, labRotator.localRotation, this._labStartRotation, 1f, TorvaBexEasing.EaseType.EaseOutElastic );
			AudioController.Play( "Lab Rotator Stop" );
			Debug.Log( "ROtator has gone around once" );
		}

		if( _labRotationOn )
			UpdateFireworkCanSpawn();

		// Color index 0 shows while charging or rotating, 1 otherwise.
		electricityIndicator.SetTargetColor( _charging || _labRotationOn ? 0 : 1 );

		if( _charging )
		{
			// With chargeSpeed 0.1 it takes about 9 seconds to pass 0.9; draining below runs at
			// twice that rate.
			this._chargeAmount += chargeSpeed * Time.deltaTime;

			if( this._chargeAmount > 0.9f )
			{
				if( !_labRotationOn )
					SetLabRotator( true );

				this._chargeAmount = 1f;
			}
		}
		else
		{
			this._chargeAmount -= chargeSpeed * 2f * Time.deltaTime;

			if( _chargeAmount <= 0f )
				_chargeAmount = 0;
		}

		for( int i = 0; i < chargeIndicators.Length; i++ )
		{
			// Indicator i turns on once the eased charge passes i/n. With 4 indicators the
			// thresholds are 0, 0.25, 0.5 and 0.75, and all turn on while the rotator runs.
			float indPos = (float)i / (float)( chargeIndicators.Length );
			bool on = indPos < TorvaBexEasing.EaseOutExpo( 0, 1, _chargeAmount ) || _labRotationOn;

			// Ticks only when a light's target actually changes, not every frame.
			if( chargeIndicators[i].colorSpring.TargetValue != ( on ? 0 : 1 ) )
				AudioController.Play( "Tick" );

			chargeIndicators[i].SetTargetColor( on ? 0 : 1 );
		}

		Vector3 res = Vector3.one;
		float tmpChargeAmount = this._chargeAmount;

		// The meter reads full while rotating even though charging has stopped and the charge
		// drains.
		if( _labRotationOn )
			tmpChargeAmount = 1f;

		res.y = TorvaBexEasing.EaseOutExpo( 0f, 1f, tmpChargeAmount );
		electricityMeter.localScale = res;
	}

	private void UpdateFireworkCanSpawn()
	{
		fireworkDispenser.canSpawnFirework = labRotator.localEulerAngles.y < fireworkDispensorRange.x
			&& labRotator.localEulerAngles.y > fireworkDispensorRange.y;
	}

	/// <summary>
	/// Before the alarm is set, every exploding rocket tells the alarm it missed and queues a
	/// replacement.
	/// </summary>
	public void OnRocketExplode()
	{
		if( !_alarmSet )
		{
			alarm.OnFirstRocketMissed();
			StartCoroutine( RespawnStartRocketRoutine() );
		}
	}

	private IEnumerator RespawnStartRocketRoutine()
	{
		yield return new WaitForSeconds( 1.5f );

		// Checked again because the vent may be hit during the 1.5 second wait.
		if( !_alarmSet )
		{
			Debug.Log( "Forced create firework" );
			fireworkDispenser.CreateFirework();
		}
	}


	public void OnFirstRocketHitVent()
	{
		// Only the first vent hit counts; later hits do nothing.
		if( !_alarmSet )
		{
			StartCoroutine( FirstRocketRoutine() );
			this._alarmSet = true;
			this.ventSparkParticles.Play();
		}
	}

	private IEnumerator FirstRocketRoutine()
	{
		// Removing the joint frees the vent from whatever held it.
		Destroy( vent.GetComponent<FixedJoint>() );
		alarm.SetAlarm( true );
		yield return new WaitForSeconds( 1 );
		ventTrigger.gameObject.SetActive( true );
		SetDoor(false);
	}

	[Button]
	public void OnRocketHitMonitor()
	{
		StartCoroutine( RocketHitMonitorRoutine() );
	}

	private IEnumerator RocketHitMonitorRoutine()
	{
		RM.cameraManager.ShakeDirectional( 15, Vector3.up );
		monitorExplosionParticles.Play();
		yield return new WaitForSeconds( 0.2f );
		AudioController.Play( "Quadcopter Explode" );
		monitorFracturedObject.ExplodeChunks( 120f, monitorFracturedObject.transform.position, 30f );
		_hasDestroyedMonitor = true;
		OS1Achievements.UpdateAchievement("DESTROY_MONITOR");

		RM.os1CharacterManager.SetCharacterContext( trashKingActor, "SPEAKER", true );
	}

	public void SetSpeakerTalk( bool talk )
	{
		
		// The speakers stay silent until the monitor has been destroyed.
		if( _hasDestroyedMonitor )
		{
			if( talk )
			{
				AudioController.Play( "Police Scanner Loop" );
				speakerLeft.Play( "megaphoneHonk 1" );
				speakerRight.Play( "megaphoneHonk 2" );
			
				for( int i = 0; i < speakerParticles.Length; i++ )
				{
					speakerParticles[i].Play();
				}
			}
			else
			{
				AudioController.Stop( "Police Scanner Loop" );
				speakerLeft.Stop();
				speakerRight.Stop();
				
				for( int i = 0; i < speakerParticles.Length; i++ )
				{
					speakerParticles[i].Stop();
				}
			}
		}
		
	}

	private void SetDoor(bool up)
	{
		// These objects are active only while the door is down.
		for( int i = 0; i < this.enableOnDoorUp.Length; i++ )
			enableOnDoorUp[i].SetActive(!up);

		if( !up )
		{
			// The door slides only on the first up-to-down change: it moves 3.84 units down over 3
			// seconds, then is deactivated.
			if( this._doorUp == true )
				TorvaBexEasing.EasePositionTo( this.labRotatorDoor, this.labRotatorDoor.transform.position - Vector3.up * 1.92f * 2f, 3f, TorvaBexEasing.EaseType.EaseInQuad, delegate()
				{
					this.labRotatorDoor.gameObject.SetActive( false );
				} );
		}

		this._doorUp = up;
	}

	public void SetLabRotator(bool on) {
		_labRotationOn = on;
		// Any toggle restarts the 360-degree count.
		_labRotationSpinAmount = 0;

		if(on){
			AudioController.Play( "Lab Rotator Start" );
			AudioController.PlayMusic("mus_homeshopping");
		}
	}

	#region ----EVENTS----

	public void OnHoleEnterElectricityTrigger()
	{
		AudioController.Play( "Spark" );

		// Sparks always play, but the electricity loop starts only if the hole carries water.
		if( RM.holeContents.GetWater() )
		{
			if( this._sfxElectricityLoop != null )
				this._sfxElectricityLoop = null;

			this._sfxElectricityLoop = AudioController.Play( "Electricity Loop" );
		}
	}

	public void OnHoleStayElectricityTrigger()
	{
		// While the rotator is off, water in the hole electrifies it and charges. Once the rotator
		// is on, the same contact stops charging and silences the loop. Without water, nothing
		// changes here.
		if( !_labRotationOn && RM.holeContents.GetWater() )
		{
			RM.water.GetWaterAnimation().SetElectricity( true );
			this._charging = true;
		}

		if( _labRotationOn && RM.holeContents.GetWater() )
		{
			RM.water.GetWaterAnimation().SetElectricity( false );

			if( _sfxElectricityLoop && _sfxElectricityLoop.IsPlaying() )
			{
				this._sfxElectricityLoop.Stop();
			}

			this._charging = false;
		}
	}

	public void OnHoleExitElectricityTrigger()
	{
		// Leaving the trigger always stops charging, so the charge starts to drain in Update.
		this._charging = false;
		RM.water.GetWaterAnimation().SetElectricity( false );

		if( _sfxElectricityLoop && _sfxElectricityLoop.IsPlaying() )
		{
			this._sfxElectricityLoop.Stop();
		}
	}

	#endregion
}
