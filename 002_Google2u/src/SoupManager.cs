/*
 * Tracks soup state in the hole's water. Broth must be present before salt, pepper or bad
 * ingredients count, and each ingredient sets a target color that Update eases the water toward.
 * ResetIngredients grades the finished soup as bad or secret and clears the seasoning for the next
 * one.
 */
using UnityEngine;

public class SoupManager : MonoBehaviour
{
	public bool 	hasBroth;
	public bool 	hasSalt;
	public bool 	hasPepper;
	public bool 	isBad;

	int					numSalt;
	int 				numPepper;

	[Header("Water Colors")]
	public Color 		brothColor;
	public Color 		seasonedColor;
	public Color		completeColor;
	public Color 		secretColor;
	public Color 		badColor;
	Color 				targetColor;
	[Header("Other")]
	public Material 	soupMat;
	bool wasLastSoupSecret;
	bool wasLastSoupBad;
	public ParticleSystem soupParticles;

	void Start()
	{
		RM.soup = this;
		RM.water.SetWaterMat(soupMat);
		RM.water.isSoup = true;
		targetColor = brothColor;
		soupParticles.Stop();
	}

	void Update()
	{
		// An easing factor of 3*deltaTime moves the color a fixed share of the remaining gap each
		// frame, so it approaches the target without a hard jump.
		RM.water.SetWaterColor(Color.Lerp(RM.water.GetWaterColor(), targetColor, 3*Time.deltaTime));
		soupParticles.transform.position = RM.holePos;
		soupParticles.transform.localScale = Vector3.one * RM.holeScale.GetScale();
	}

	public bool GetWasLastSoupBad()
	{
		return wasLastSoupBad;
	}

	public bool GetWasLastSoupSecret()
	{
		return wasLastSoupSecret;
	}

	public void ResetIngredients()
	{
		// Exactly 2 salt and 3 pepper marks the secret soup. The flag reflects only the latest soup.
		wasLastSoupSecret = false;
		if(numSalt == 2 && numPepper == 3)
		{
			wasLastSoupSecret = true;
		}
		// A good soup needs both salt and pepper and no bad ingredient; any other mix, including
		// plain broth, is graded bad.
		if(hasSalt && hasPepper && !isBad)
		{
			Debug.Log("set soup good");
			wasLastSoupBad = false;
		}
		else
		{
			Debug.Log("set soup bad");
			wasLastSoupBad = true;
		}
 

		// hasBroth is left as is, so the broth stays ready for the next soup.
		numSalt = 0;
		numPepper = 0;
		hasSalt = false;
		hasPepper = false;
		isBad = false;
	}

	public void SetBroth(bool state)
	{
		if(state && !hasBroth)
		{
			RM.holeContents.SetWater(true);
			hasBroth = true;
			RM.water.SetWaterMat(soupMat);

			targetColor = brothColor;

			if(!soupParticles.isPlaying)
			{
				soupParticles.Play();
			}
		}
		if(!state && hasBroth)
		{
			hasBroth = false;
			if(soupParticles.isPlaying)
			{
				soupParticles.Stop();
			}
		}
	}

	public void AddIngredient (SoupTrigger.SoupTriggerType type)
	{
		if(hasBroth)
		{
			if(type == SoupTrigger.SoupTriggerType.pepper)
			{
				numPepper++;
				hasPepper = true;
				// Once the soup is bad, further salt or pepper still counts but leaves the color
				// at badColor.
				if(!isBad)
				{
					Color col = completeColor;
					if(hasSalt)
					{
						col = completeColor;
					}
					else
					{
						col = seasonedColor;

					}

					TestSecret(col);
				}
			}
			else if(type == SoupTrigger.SoupTriggerType.salt)
			{
				numSalt++;
				hasSalt = true;
				if(!isBad)
				{
					Color col = completeColor;
					if(hasPepper)
					{
						col = completeColor;
					}
					else
					{
						col = seasonedColor;

					}
					TestSecret(col);
				}


			}
			else if(type == SoupTrigger.SoupTriggerType.bad)
			{
				isBad = true;
				targetColor = badColor;
			}
		}
	}

	void TestSecret(Color normalColor)
	{
		Debug.Log("Pepper: " + numPepper + " Salt: " + numSalt);
		// Exactly 3 pepper and 2 salt gives secretColor; a fourth pepper falls back to the normal
		// color.
		if(numPepper == 3 && numSalt == 2)
		{
			targetColor = secretColor;
		}
		else
		{
			targetColor = normalColor;
		}
	}
}
