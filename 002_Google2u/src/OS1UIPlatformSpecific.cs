/*
 * Rescales and offsets a holder transform to suit the running platform and screen aspect. Start
 * records the holder's original scale and position, then UpdateLayout applies every profile whose
 * platforms and aspect match. Because each profile is computed from the recorded start values, the
 * last matching profile in the array decides the final layout.
 */
using UnityEngine;

public class OS1UIPlatformSpecific : MonoBehaviour 
{
	public Transform holder;
	public OS1UIPlatformSpecificProfile[] profiles;

	private Vector3 startScale;
	private Vector3 startLocalPosition;

	void Start()
	{
		startScale = holder.localScale;
		startLocalPosition = holder.localPosition;
		UpdateLayout();
	}

	public void UpdateLayout()
	{
		for (int i = 0; i < profiles.Length; i++) {
			if (ApplicationUtil.IsRunningPlatform(profiles[i].platforms) == true) {
				if (profiles[i].CheckAspect() == true) {
					UpdateLayoutForProfile(profiles[i]);
				}
			}
		}
	}

	private void UpdateLayoutForProfile(OS1UIPlatformSpecificProfile profile)
	{
		// For example, a multiplier of 0.8 on a start scale of (1, 1, 1) gives (0.8, 0.8, 0.8).
		holder.localScale = startScale * profile.scaleMultiplier;
		holder.localPosition = startLocalPosition + profile.positionOffset;
	}

}

[System.Serializable]
public class OS1UIPlatformSpecificProfile
{
	public enum Aspect
	{
		Both,
		Widescreen,
		Squarescreen
	}

	public RuntimePlatform[] platforms;
	public Aspect aspectRatio;
	public float scaleMultiplier = 1;
	public Vector3 positionOffset = Vector3.zero;

	public OS1UIPlatformSpecificProfile()
	{
		scaleMultiplier = 1;
		positionOffset = Vector3.zero;
		aspectRatio = Aspect.Both;
	}

	public bool CheckAspect()
	{
		if (aspectRatio == Aspect.Both) {
			return true;
		} else if (AspectUtility.GetAspectRatio () > 1.5f) {
			return aspectRatio == Aspect.Widescreen;
		} else {
			return aspectRatio == Aspect.Squarescreen;
		}
	}
}
