using System.Collections;
using UnityEngine;

///<Summary> Handle holding the vanity chicken model and changing to a physics one when knocked down </Summary>
public class ChickenJumper : MonoBehaviour
{
	public GameObject vanityChicken;
	public GameObject physicsChicken;
	public float launchSpeed = 1;
	public Vector3 launchDirection;
	public ParticleSystem shockParticles;
	public ParticleSystem featherParticles;
	public string jumpSound = "Chicken";
	public float delay = 0.1f;

    private bool _jumped;

    ///<Summary> make sure the physics chicken is off at level start </Summary>
    void Start () 
	{
		// Only the vanity chicken shows at the start. The physics one is placed and turned on when
		// the chicken jumps.
		physicsChicken.SetActive(false);
	}

	void Update()
    {
		// This key skips DebugControls and reads Input directly.
		if (Input.GetKeyDown(KeyCode.C))
        {
			TryJump();
        }
	}

    public void TryJump()
    {
        if (!_jumped)
        {
            StartCoroutine(Jump());
			// The coroutine runs up to its first yield before _jumped is set, but this is still
			// before any second call can get in.
			_jumped = true;
        }
    }

	IEnumerator Jump()
	{
		AudioController.Play("Metal Break");
		shockParticles.transform.position = vanityChicken.transform.position;
		shockParticles.Play();

		// The physics chicken waits for delay seconds, so the shock effect plays while the vanity
		// chicken is still in place.
		yield return new WaitForSeconds(delay);

		//move the physics chicken to where the vanity chicken is
		physicsChicken.transform.position = vanityChicken.transform.position;
		physicsChicken.transform.rotation = vanityChicken.transform.rotation;

		//swap the chickens
		vanityChicken.SetActive(false);
		physicsChicken.SetActive(true);

		//get the Rigidbody on the physics chicken to apply force
		Rigidbody _r = physicsChicken.GetComponent<Rigidbody>();

        //add the launch force and direction
        _r.AddForce(launchDirection * launchSpeed, ForceMode.VelocityChange);

		AudioController.Play("Launch");
		AudioController.Play(jumpSound, 1, 0.15f, 0);
		// The vanity chicken is inactive now, but its transform still holds the spot where it
		// stood.
		featherParticles.transform.position = vanityChicken.transform.position;
		featherParticles.Play();
	}

	public bool GetHasJumped()
    {
		return _jumped;
    }

    private void OnDrawGizmos()
    {
        if (vanityChicken && physicsChicken)
        {
			Utils.DrawArrowRay(vanityChicken.transform.position, launchDirection * launchSpeed, 0.25f);

			if (vanityChicken)
            {
				Gizmos.DrawLine(transform.position, vanityChicken.transform.position);
			}

			if (physicsChicken)
            {
				Gizmos.DrawLine(transform.position, physicsChicken.transform.position);
			}
		}
	}
}
