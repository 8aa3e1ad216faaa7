using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Owns the round: spawns the hole and its helpers, counts winOnCollected objects, and declares the
/// win.
/// </summary>
public class Game : MonoBehaviour
{
	public static Game s;

	public bool hideCollision = false;
	public Material collisionMaterial;

	public bool preLaunch = false;
	public bool desertLevel = false;

	private GameObject gameObjectsHolder;
	public bool tornadoLevel = false;
	// Settings end level knows about

	// Collectible stuff
	List<FallState> collectibles = new List<FallState>();
	Dictionary<FallState, bool> _collectiblesDict = new Dictionary<FallState, bool>(); // actual collected status

	private int numCollectibles;
	public int numCollected;

	// Hole settings
	float holeStartScale = 1.75f;

	// We already won
	private bool win = false;

	void Awake()
	{
		gameObjectsHolder = new GameObject("_GameObjects");
		
		// Only the first Game registers itself in RM; any later instance skips all the setup.
		if (RM.game == null)
        {
            RM.game = this;

            // Instantiate Holes
            GameObject instPlayerHole = Utils.CreateObjectFromResources("PlayerHole", "PlayerHole", gameObjectsHolder.transform);
            
            // Go ahead and create a water object
            GameObject instWater = Utils.CreateObjectFromResources("Water", "Water", instPlayerHole.transform);
            instWater.transform.localPosition = Vector3.zero;
            
            // Create a substanceManager object
            GameObject substanceManager = Utils.CreateObjectFromResources("SubstanceManager", "SubstanceManager", instPlayerHole.transform);
            substanceManager.transform.localPosition = Vector3.zero;

			// Set Holes
			RM.SetHole(instPlayerHole.transform, instPlayerHole.GetComponentInChildren<HoleMovement>(), instPlayerHole.GetComponentInChildren<HoleContents>(), instPlayerHole.GetComponentInChildren<HoleScale>(), instPlayerHole.GetComponentInChildren<HoleShake>(), instPlayerHole.GetComponentInChildren<HoleTriggerTop>());
			// Has to follow SetHole, since RM.holeScale is only assigned there.
			RM.holeScale.startScale = holeStartScale;

			//Check if Main Camera is present in scene
			if (GameObject.Find("Main Camera") != null)
			{
				RM.SetCamera(GameObject.Find("Main Camera").transform);
			}

			if (preLaunch)
			{
				RM.holeContents.preLaunchAbility = true;
			}

            // Audio Manager
            GameObject instAudioHolder = new GameObject("_Audio");

            RM.audioHolder = instAudioHolder.transform;

            // Camera manager
            if (RM.cameraManager == null)
			{
				gameObject.AddComponent<CameraManager>();
			}

            // Start the cycle
            StartCoroutine(RM.Update());

			// Try to determine the max score possible
			FindAllCollectibleObjects();

        }
    }

	private void FindAllCollectibleObjects()
	{
		FallState[] everyFall = FindObjectsOfType<FallState>();
		foreach (FallState f in everyFall)
		{
			if (f.winOnCollected) // Verify that it's a collectible and has a win/lose state
			{
				collectibles.Add(f);
				_collectiblesDict.Add(f, false);
				numCollectibles++;
			}
		}
	}

	public void AddCollectible(FallState f)
	{
		if (f.winOnCollected)
		{
			_collectiblesDict[f] = true;
			numCollectibles++;
		}
	}


	[Sirenix.OdinInspector.Button(Sirenix.OdinInspector.ButtonSizes.Small), Sirenix.OdinInspector.DisableInEditorMode]
	void PrintCurrentFallstateStatus()
	{
		Debug.Log("Game FallState Collectibles Status ");
		for(int i = 0; i < collectibles.Count; ++i)
		{
			Debug.Log(" > " + collectibles[i].name + ", " + ((_collectiblesDict[collectibles[i]])?"Collected":"Not"));
		}
	}

	/// <summary>
	/// The win needs every counted, non-detail object out of play. A visible object must be below y
	/// -4. An unseen one only blocks the win between y 5 and 800, so anything thrown far above is
	/// treated as gone. Destroyed entries are skipped.
	/// </summary>
	private void TestCollectibles()
	{
		// While collecting, go collect every object in the scene (that you can win from)
		if (numCollectibles > 0)
		{
			// Can't win if we haven't collected everything
			foreach (FallState f in collectibles)
			{
				if (f != null)
				{
					if (!f.dontCountInTotal)
					{
						if (!f.detailObject)
						{
							Renderer r = f.GetComponent<Renderer>();
							if (!f.GetComponent<Renderer>())
							{
								r = f.gameObject.GetComponentInChildren<Renderer>();
							}
							if (r && r.IsVisibleFrom(RM.mainCamera))
							{
								// Rendered object, so check that the hole has gotten below it
								if (f.transform.position.y > -4f)
								{
									return;
								}
							}
							else
							{
								// No renderers => no meshes => can't be seen at all.
								if (f.transform.position.y > 5)
								{
                                    if(f.transform.position.y < 800f)
                                    {
                                        Debug.Log("Didn't win because object was out of sight and above 5f y: " + f.name);
                                        return;
                                    }
                                   
								}
							}
						}
					}
				}

				
			}
			OnWin();
		}
	}

    public int GetNumCollectibles()
    {
        return numCollectibles;
    }

	public void OnWin()
	{
		win = true;
		RM.holeMovement.DisableMovement(true);
		RM.holeScale.Hide();
		RM.gameUI.SetRaccoonEmotion(OS1GameUI.Emote.Victory);

		RM.levelSettings.OnLevelComplete();
	}

	void Update()
	{
		// The full scan runs only once the collected count reaches the total, and stops after a
		// win.
		if (numCollected >= numCollectibles && win == false)
		{
			TestCollectibles();

		}

		// Restart level
		if (DebugControls.Key(KeyCode.R))
		{
			ResetGame();
		}
	}

	public void ResetGame()
	{
		// This object is destroyed first so the reloaded scene's Game becomes RM.game. That only
		// works if RM.game is cleared on destroy.
		Destroy(gameObject);
		Utils.ReloadScene();
	}
}
