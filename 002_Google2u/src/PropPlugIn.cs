/*
 * Snaps a falling prop into a socket. OnPlugIn disables the prop's physics and collisions, pins it
 * to pluginPosition, and fires the effects and the onPluggedIn event. Update keeps it pinned every
 * frame until OnUnplug restores falling. After a plug-in, the prop cannot plug in again until it
 * has dropped below -1 in height.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;

public class PropPlugIn : MonoBehaviour
{
	public Transform pluginPosition;

	public string pluginAudioClip;

	public ParticleSystem pluginParticles;

	public UnityEvent onPluggedIn;

	private FallState _fallState;

	private bool _pluggedIn;

	private bool _canPlugIn = true;

	private void Start()
	{
		_fallState = GetComponent<FallState>();
	}

	private void Update()
	{
		if (_pluggedIn)
		{
			// Pinning each frame makes the prop follow pluginPosition if that moves.
			SetToPlugInPosition();
		}
		if (!_canPlugIn && base.transform.position.y < -1f)
		{
			_canPlugIn = true;
		}
	}

	private void SetToPlugInPosition()
	{
		base.transform.position = pluginPosition.position;
		base.transform.rotation = pluginPosition.rotation;
	}

	[Button(ButtonSizes.Small)]
	public void DebugPlugIn()
	{
		// This re-arms the prop first, so the debug button works even after an earlier plug-in.
		_canPlugIn = true;
		OnPlugIn();
	}

	public void OnPlugIn()
	{
		if (_canPlugIn)
		{
			_fallState.enabled = false;
			_fallState.GetRigidbody().isKinematic = true;
			base.gameObject.SetLayer(LayerMask.NameToLayer("NoCollision"), includeChildren: true);
			SetToPlugInPosition();
			if (pluginParticles != null)
			{
				pluginParticles.Play();
			}
			// The clip is played by name and skipped when the name is empty.
			if (pluginAudioClip != string.Empty)
			{
				AudioController.Play(pluginAudioClip);
			}
			onPluggedIn.Invoke();
			_pluggedIn = true;
			// OnUnplug does not re-arm the prop. Only falling below -1 in Update does.
			_canPlugIn = false;
		}
	}

	public void OnUnplug()
	{
		_fallState.enabled = true;
		_fallState.GetRigidbody().isKinematic = false;
		// The prop and all its children go back to the Default layer, whatever layer they were on
		// before plugging in.
		base.gameObject.SetLayer(LayerMask.NameToLayer("Default"), includeChildren: true);
		_pluggedIn = false;
	}

	private void OnDrawGizmosSelected()
	{
		if ((bool)pluginPosition)
		{
			Utils.DrawArrowLine(base.transform.position, pluginPosition.position, 0.25f, 20f);
		}
	}
}
