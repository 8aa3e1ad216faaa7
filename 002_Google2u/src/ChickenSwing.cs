using UnityEngine;

/// <summary>
/// Handle the chicken ride.
/// Monitor the axis and see if the player has flipped upside down by 180 or more degrees.
/// If so, flip the chicken.
/// </summary>
public class ChickenSwing : MonoBehaviour
{
	public GameObject swing;
	private HingeJoint _hinge;
	public ChickenJumper jumper;
	public GameObject[] ropes;
	private bool _complete;
	private Vector2 _hingeResetRange = new Vector2(-45, 45);
	private Vector2 _hingeFlipRange = new Vector2(-175, 175);
	private bool _canRegisterFlip;
	
	void Start () 
	{
		_hinge = swing.GetComponent<HingeJoint>();
	}
	
	void Update () 
	{
        if (!_complete)
        {
			CheckForFlip();
        }
	}

	private void CheckForFlip()
    {
        if (_canRegisterFlip)
        {
			// A flip counts when the hinge goes past ±175 degrees. It counts again only after the
			// swing comes back within ±45 degrees.
			if (_hinge.angle < _hingeFlipRange.x || _hinge.angle > _hingeFlipRange.y)
            {
				Debug.Log("Flipped!");
				_canRegisterFlip = false;

				if (!_complete)
				{
					OnComplete();
				}
			}
		}
		else
        {
			// _canRegisterFlip starts false, so the swing must first hang within ±45 degrees
			// before any flip counts.
			if (_hinge.angle > _hingeResetRange.x && _hinge.angle < _hingeResetRange.y)
            {
				_canRegisterFlip = true;
            }
        }
	}

	private void OnComplete()
    {
		_complete = true;
		FindObjectOfType<RangerRadio>().OnDangerEvent(1);
		jumper.TryJump();
		// Removing the hinge and hiding the ropes lets the swing fall free.
		Destroy(_hinge);

		for (int i = 0; i < ropes.Length; i++)
        {
			ropes[i].SetActive(false);
        }
	}
}
