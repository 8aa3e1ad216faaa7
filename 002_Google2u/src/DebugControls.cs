/*
 * Adds developer controls to the running game; Update and OnGUI return at once when
 * Globals.shipping is set. Update toggles Globals.debugMode with the backquote key and steps the
 * hole scale with the arrow keys. In festival mode it also runs idle detection and two
 * press-and-hold corner gestures. OnGUI draws the debug menu while debug mode is on, and on every
 * pass handles fast forward while Z is held by changing Time.timeScale. Key and KeyHeld gate input
 * on the editor or non-shipping debug mode, and Game uses Key for its restart hotkey.
 */
using System.Collections.Generic;
using UnityEngine;

public class DebugControls : MonoBehaviour
{
	private bool showDebugTxt = true;
	/// <summary>
	/// Compared with the pointer on each CheckForIdle call to detect movement; seeded in Awake so
	/// the first check does not read as movement.
	/// </summary>
	private Vector3 lastMousePosition;
	/// <summary>
	/// Seconds without pointer, Move or Interact input, counted only while festival mode is on.
	/// </summary>
	private float idleTimer = 0f;

	/// <summary>
	/// Count of correct presses in the alternating H, A sequence: an even value waits for H, an odd
	/// one for A, and above 9 the level select fires.
	/// </summary>
	private int levelSelectCheatProgress = 0;

	private float oneButtonDebugTimer = 0f;
	/// <summary>
	/// Hold threshold in seconds shared by the top-left debug gesture and the top-right reset
	/// gesture.
	/// </summary>
	private float oneButtonDebugTime = 1.5f;
	private float hardResetDebugTimer = 0f;

	// Debug menu
	private float rectWidth;
	/// <summary>
	/// Recomputed on each OnGUI pass from the screen height: on a 1080-pixel screen the area is 810
	/// pixels tall and each main button 72.9.
	/// </summary>
	private float rectHeight;
	private float buttonHeight;

	private bool levelSelectOn = false;
	private string achievementID = string.Empty;
	Vector2 levelSelectScrollPosition = Vector2.zero;
	private bool lastFastForwardHeld = false;

	private string dpiFactor = string.Empty;

	private int step = 1;

	private void Awake()
	{
		lastMousePosition = Input.mousePosition;
	}

	private void FixedUpdate()
	{
	}

	void OnGUI()
	{
		// Returning here also skips the fast-forward handling below, so Z does nothing through
		// this component while Globals.shipping is set.
		if (Globals.shipping)
			return;

		if (Globals.debugMode && showDebugTxt)
		{
			// Size of areas
			rectWidth = 180;
			rectHeight = Screen.height * 0.75f;
			buttonHeight = rectHeight * 0.09f;

			// On Left
			GUILayout.BeginVertical();
			GUILayout.Label("Debug Mode");
			// Close Debug Mode

			if (GUILayout.Button("Close Debug Menu", GUILayout.Height(buttonHeight)))
			{
				Globals.debugMode = false;
			}

			// Delete save data
			if (GUILayout.Button("Delete Save Data", GUILayout.Height(buttonHeight)))
			{
				RM.pauseMenu.OnPressDeleteSaveConfirmButton();
				RM.pauseMenu.PauseGame();
			}

			// Level select
			string levelSelectText = "Level Select";
			if (levelSelectOn)
			{
				levelSelectText = "--------->";

				// Drawn before the toggle button inside its own GUILayout area offset by
				// rectWidth, so the list sits beside this column rather than in it.
				UpdateLevelSelect();
			}
			if (GUILayout.Button(levelSelectText, GUILayout.Height(buttonHeight)))
			{
                levelSelectOn = !levelSelectOn;
            }

            // Skip Level
            if (FindObjectOfType<LevelSettings>() != null && FindObjectOfType<OS1UndergroundManager>() == null)
			{
				if (GUILayout.Button("Skip Level", GUILayout.Height(buttonHeight)))
				{
					RM.sceneManager.OnLevelComplete(true);
				}
			}
			
			// Restart Level
			if (GUILayout.Button("Restart Level", GUILayout.Height(buttonHeight)))
			{
				RM.sceneManager.CleanupCameraLabels();
				RM.game.ResetGame();
				Globals.debugMode = false;
			}

			// Recording mode
			if (Globals.recordMode)
			{
				// Turn record mode off
				if (GUILayout.Button("Record Mode Off"))
				{
					Globals.recordMode = false;
				}

				// Toggle cursor
				if (GUILayout.Button((Globals.disableCursor ? "Enable" : "Disable") + " Cursor") ) 
				{
					Globals.disableCursor = !Globals.disableCursor;
				}

				// Toggle ui
				if (GUILayout.Button((Globals.disableGameUI ? "Enable" : "Disable") + " Game UI"))
				{
					Globals.disableGameUI = !Globals.disableGameUI;
				}

				// Toggle camera tracking
				if (GUILayout.Button((Globals.disableBoundsCamTracking ? "Enable" : "Disable") + " Tracking"))
				{
					Globals.disableBoundsCamTracking = !Globals.disableBoundsCamTracking;
				}

			}
			else
			{
				// Turn record mode on
				if (GUILayout.Button("Record Mode On"))
				{
					// Turning record mode on also hides the raccoon UI and version text and sets
					// 8x anti-aliasing.
					Globals.recordMode = true;
					RM.gameUI.SetRaccoonUI(false, false);
					RM.pauseMenu.SetVersionText(false);
					QualitySettings.antiAliasing = 8;
				}
			}

			GUILayout.EndVertical();

			// Right Side

			GUILayout.BeginVertical();
		
			string festivalButtonText = "Enable Festival Mode";
			if (Globals.festivalMode)
				festivalButtonText = "Disable Festival Mode";

			if (GUILayout.Button(festivalButtonText, GUILayout.Height(buttonHeight)))
				Globals.festivalMode = !Globals.festivalMode;

			// Skip texting convo
			if (RM.textingManager != null && RM.textingManager.GetIsOpen())
			{
				GUILayout.FlexibleSpace();

				if (GUILayout.Button("**** Skip Texting Convo", GUILayout.Height(rectHeight)))
				{
					RM.textingManager.OnPressedCloseButton();
				}
			}

			GUILayout.EndVertical();

			if (Globals.festivalMode)
			{
				GUILayout.Label("Idle Timer: " + Mathf.Round(idleTimer) + " / " + Globals.idleTimeBeforeReset);

				GUILayout.BeginHorizontal();
				// Starts from the current value, so the setting is written back unchanged when no
				// button is pressed; Off uses infinity, which CheckForIdle's timer can never
				// reach.
				float newIdleTimeBeforeReset = Globals.idleTimeBeforeReset;
				if (GUILayout.Button("45'"))
					newIdleTimeBeforeReset = 45;
				if (GUILayout.Button("1''"))
					newIdleTimeBeforeReset = 60;
				if (GUILayout.Button("2''"))
					newIdleTimeBeforeReset = 120;
				if (GUILayout.Button("5''"))
					newIdleTimeBeforeReset = 300;
				if (GUILayout.Button("Off"))
					newIdleTimeBeforeReset = Mathf.Infinity;

				Globals.idleTimeBeforeReset = newIdleTimeBeforeReset;
				GUILayout.EndHorizontal();
			}

			// Reset achievements
			if (GUILayout.Button("Clear Achievements"))
			{
				OS1Achievements.ClearAllAchievements();
			}

			achievementID = GUILayout.TextField(achievementID);

			if (GUILayout.Button("Update Achievement"))
			{
				if (achievementID != string.Empty)
					OS1Achievements.UpdateAchievement(achievementID);
			}

			// Set success or fail condition
			if (GUILayout.Button("Set Game Complete"))
			{
				DataManager.SetGameComplete(1);
			}
			if (GUILayout.Button("Set Game Incomplete"))
			{
				DataManager.SetGameComplete(0);
			}
		}

		// Show fast forward text, and control time scale
			
		bool fastForwardHeld = KeyHeld(KeyCode.Z);
		if (fastForwardHeld)
		{
			// The IsPlaying guard keeps the sound from restarting on every GUI pass while Z is
			// held.
			if (!AudioController.IsPlaying("Fast Forward"))
				AudioController.Play("Fast Forward");

			GUI.Label(new Rect(10, Screen.height - 40, 100, 40), ">>");
		}
		else
		{
			if (!RM.pauseMenu.GetIsPaused() && AudioController.IsPlaying("Fast Forward"))
				AudioController.Stop("Fast Forward");
		}

		// OnGUI runs several times per frame, so Time.timeScale is set only when Z is pressed or
		// released, and other values are left alone while Z stays in one state.
		if (fastForwardHeld != lastFastForwardHeld)
		{
			// Pressed or unpressed this frame

			if (fastForwardHeld)
				Time.timeScale = 5;
			else
				Time.timeScale = 1;
		}

		lastFastForwardHeld = fastForwardHeld;
	}

	/// <summary>
	/// Checks to see if the current key was pressed down this frame.
	/// </summary>
	/// <returns><c>true</c>, if the right state of Debug/shipping is met, <c>false</c> otherwise.</returns>
	public static bool Key(KeyCode key)
	{
		// In the editor this works even with debug mode off; elsewhere it needs debug mode on and
		// shipping off. GetKeyDown makes it true only on the frame of the press.
		if (Application.isEditor || (Globals.debugMode && !Globals.shipping))
		{
			if (Input.GetKeyDown(key))
			{
				return true;
			}
		}

		return false;
	}
	public static bool KeyHeld(KeyCode key)
	{
		if (Application.isEditor || (Globals.debugMode && !Globals.shipping))
		{
			if (Input.GetKey(key))
			{
				return true;
			}
		}

		return false;
	}

	private void UpdateLevelSelect()
	{
		// Scroll list of objects here
		Rect r = new Rect(rectWidth, 0, 200, Screen.height);
		GUILayout.BeginArea(r);

		levelSelectScrollPosition = GUILayout.BeginScrollView(levelSelectScrollPosition);
		// Play level
		List<OS1Delivery> list = DataManager.GetDeliveryList();
		for (int i = 0; i < list.Count; i++)
		{
			if (GUILayout.Button(i + ". " + list[i].customerLocation, GUILayout.Height(60)))
			{
				// Hide any dialog
				if (RM.os1DialogSystem.GetCurrentDialogBox() != null)
				{
					RM.os1DialogSystem.StopBlock();
					RM.os1DialogSystem.GetCurrentDialogBox().HideDialogBox();
				}

				// Unpause game
				if (RM.pauseMenu.GetIsPaused())
				{
					RM.pauseMenu.PauseGame();
				}

				// Skip steps on calendar if skipping delivery
				RM.calendar.ResetAnim(false);

				DataManager.SetCurrentDelivery(i);
				RM.sceneManager.OnQueueLevel(list[i].scene);
				RM.sceneManager.OnPlayQueuedLevel();
				Globals.debugMode = false;
			}
		}
			
		GUILayout.EndScrollView();
		GUILayout.EndArea();
	}

	private void Update()
	{
		if (Globals.shipping)
			return;

		// Debug mode on/off
		if (Globals.debugMode)
		{
			if (Input.GetKeyDown(KeyCode.BackQuote))
			{
				Globals.debugMode = false;
				AudioController.Play("Tick");
                
            }
        }
		else if (Input.GetKeyDown(KeyCode.BackQuote))
		{
			Globals.debugMode = true;
			AudioController.Play("Tick");
		}

		// Key fires only in the editor or in debug mode, so each arrow press moves the hole one
		// scale step.
		if (Globals.debugMode && Key(KeyCode.UpArrow))
		{
			step++;
			RM.holeScale.ChangeScale(HoleScale.ScaleAction.up, 1);
		}
		if (Globals.debugMode && Key(KeyCode.DownArrow))
		{
			step--;
			RM.holeScale.ChangeScale(HoleScale.ScaleAction.down, 1);
		}

		// Idle
		if (Globals.festivalMode)
			CheckForIdle();

		// Festival debug screen
		if ((Globals.festivalMode) && Globals.debugMode == false)
		{
			// Unity's mouse y grows upward, so x < 20 and y > height - 20 is the top-left 20-pixel
			// corner. Holding Touch1 there for oneButtonDebugTime (1.5 s) turns debug mode on.
			// Releasing the button or leaving the corner zeroes the timer.
			if (Input.mousePosition.x < 20)
			{
				if (Input.mousePosition.y > Screen.height - 20)
				{
					// Top Left corner
					if (Input.GetButtonDown("Touch1"))
					{
						AudioController.Play("Pop", 0.65f);
					}

					if (Input.GetButton("Touch1"))
					{
						Debug.Log("Charging");
                        AudioController.Play("Hiss");
                        oneButtonDebugTimer += 1 * Time.deltaTime;
						if (oneButtonDebugTimer >= oneButtonDebugTime)
						{
							Globals.debugMode = true;
							AudioController.Play("Chicken");
						}
							
					}
					else
					{
						oneButtonDebugTimer = 0;
					}
				}
				else
				{
					oneButtonDebugTimer = 0;
				}
			}
			else
			{
				oneButtonDebugTimer = 0;
			}
		}

		// Festival ui
		// Restart button 

		if (Globals.festivalMode)
		{
			// Top-right corner: each full 1.5-second hold calls OnResetGame and zeroes the timer,
			// so keeping the button down repeats the reset every 1.5 s.
			if (Input.mousePosition.x > Screen.width - 20)
			{
				if (Input.mousePosition.y > Screen.height - 20)
				{
					// Top Right corner
					if (Input.GetButtonDown("Touch1"))
					{
						AudioController.Play("Pop", 0.65f);
					}

					if (Input.GetButton("Touch1"))
					{
						Debug.Log("Charging");
                        AudioController.Play("Hiss");
						hardResetDebugTimer += 1 * Time.deltaTime;
						if (hardResetDebugTimer >= oneButtonDebugTime)
						{
							RM.sceneManager.OnResetGame();
							AudioController.Play("Chicken");
							hardResetDebugTimer = 0f;
						}
					}
					else
					{
						hardResetDebugTimer = 0f;
					}

				}
				else
				{
					hardResetDebugTimer = 0;
				}
			}
			else
			{
				hardResetDebugTimer = 0;
			}
		}
	}

	private void CheckForIdle()
	{
		// Idle means the pointer has not moved and neither Move nor Interact changed. With
		// idleTimeBeforeReset at 60, one minute of such frames calls OnResetGame and restarts the
		// count.
		if (Input.mousePosition == lastMousePosition && 
			RM.bindings.playerActions.Move.HasChanged == false &&
			RM.bindings.playerActions.Interact.HasChanged == false)
		{
			idleTimer += 1 * Time.deltaTime;
			float time =  Globals.idleTimeBeforeReset;
			if (idleTimer >= time)
			{
				Debug.Log("You've been idle for " + idleTimer + " seconds, resetting you");
				RM.sceneManager.OnResetGame();
				idleTimer = 0;
			}
		}
		else
		{
			idleTimer = 0;
		}

		lastMousePosition = Input.mousePosition;
	}

	private void CheckForLevelSelectCheat()
	{
		// Activate level select
		// Go to level select with H (odd) then A (even)
		if (Input.GetKeyDown(KeyCode.H) && levelSelectCheatProgress % 2 == 0)
		{
			levelSelectCheatProgress++;
		}
		else if (Input.GetKeyDown(KeyCode.A) && levelSelectCheatProgress % 2 != 0)
		{
			levelSelectCheatProgress++;
		}
		else if (Input.anyKeyDown)
		{
			levelSelectCheatProgress = 0;
		}

		// Ten correct presses (H A H A H A H A H A) bring the count to 10, which schedules
		// LaunchLevelSelect by name after half a second and clears the count.
		if (levelSelectCheatProgress > 9)
		{
			print("going to level select");
			AudioController.Play("Hole Stretch");
			Invoke("LaunchLevelSelect", .5f);
			levelSelectCheatProgress = 0;
		}

	}

}
