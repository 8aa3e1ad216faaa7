/*
 * Immediate-mode pause menu, toggled by the Pause button, with submenus for game, video, audio,
 * quit and save deletion. mode picks which Draw method OnGUI runs, and each one is wrapped by
 * StartBasicGUI, which paints the backdrop, the bobbing logo and the fade, and EndBasicGUI, which
 * closes the layout area. Buttons only change mode, and a mode change seen at the end of OnGUI
 * restarts the fade. Video choices go through Screen.SetResolution and audio choices through
 * AudioController category volumes.
 */
using UnityEngine;

public class OptionsMenu : MonoBehaviour
{
	enum MenuMode {
		none,
		pause,
		quit,
		audio,
		game,
		deleteSave,
		screen
	}
	
	/// <summary>
	/// Defaults to none, so nothing is drawn until PauseGame runs.
	/// </summary>
	MenuMode mode;
	
	public GUISkin skin;
	
	public Texture bg;
	
	public Texture logo;
	
	float menuFadeTime = 0.4f;
	
	string[] screenStrings = new string[] { "Fullscreen", "Windowed"};
	
	bool fullScreen;
	
	Resolution[] resolutions;
	
	/// <summary>
	/// Index into resolutions for the selection grid; it stays 0 if the current resolution isn't in
	/// the list.
	/// </summary>
	int resGridInt;
	/// <summary>
	/// Index into screenStrings: 0 is Fullscreen, 1 is Windowed.
	/// </summary>
	int screenGridInt;
	
	/// <summary>
	/// Volume grid indices 0 to 4 map to volStrings, and the volume is index / 4, so 4 gives 1.0
	/// and 2 gives 0.5.
	/// </summary>
	int sfxInt = 4;
	float sfxVol = 1;
	int musicInt = 4;
	float musicVol = 1;
	
	string[] volStrings = new string[] { "0%", "25%", "50%", "75%", "100%"};
	
	void Start()
	{
		// INIT SCREEN
		fullScreen = Screen.fullScreen;
		resolutions = Screen.resolutions;
		for(int i = 0; i < resolutions.Length; i++)
			if(resolutions[i].Equals(Screen.currentResolution))
				resGridInt = i;
	}

	
	// Update is called once per frame
	void Update () {
		if(Input.GetButtonDown("Pause"))
			PauseGame ();
	}
	
	/// <summary>
	/// Toggles between none and pause from any mode, so pressing Pause inside a submenu closes the
	/// whole menu.
	/// </summary>
	public void PauseGame()
	{
		if(mode == MenuMode.none)
		{
			mode = MenuMode.pause;
			
			if(RM.musicManager) {
				RM.musicManager.UnpauseMusic();
			}
		}
		else
		{
			mode = MenuMode.none;
			
			if(RM.musicManager) {
				RM.musicManager.PauseMusic();
			}
		}
	}
	
	void OnGUI()
	{
		switch(mode)
		{
		case MenuMode.none:
			break;
		case MenuMode.pause:
			StartBasicGUI ();
			DrawPauseGUI();
			EndBasicGUI ();
			break;
		case MenuMode.screen:
			StartBasicGUI ();
			DrawScreenGUI ();
			EndBasicGUI ();
			break;
		case MenuMode.quit:
			StartBasicGUI ();
			DrawQuitGUI ();
			EndBasicGUI ();
			break;
		case MenuMode.audio:
			StartBasicGUI ();
			DrawAudioGUI ();
			EndBasicGUI ();
			break;
		case MenuMode.game:
			StartBasicGUI ();
			DrawGameGUI ();
			EndBasicGUI ();
			break;
		case MenuMode.deleteSave:
			StartBasicGUI ();
			DrawDeleteGUI ();
			EndBasicGUI ();
			break;
		default:
			break;
		}
		
		// Checked after drawing, so the frame that changes mode still draws at the old fade level,
		// and the fade from zero starts on the next frame.
		if(lastMode != mode)
		{
			ResetFade ();
		}
		
		lastMode = mode;
	}
	
	
	float menuFadeTimer;
	
	MenuMode lastMode;
	
	void ResetFade()
	{
		menuFadeTimer = 0;
	}
	
	void StartBasicGUI()
	{
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), bg);
		
		Color bgColor = GUI.color;
		bgColor.a = 0.8f;
		GUI.color = bgColor;
		
		// Logo is a square a quarter of the screen height, 35 px from the bottom-right corner,
		// bobbing by up to 10 px on unscaled time so it keeps moving when timeScale is 0.
		GUI.DrawTexture(new Rect(Screen.width - Screen.height/4 - 35, Screen.height - Screen.height/4 - 35 - Mathf.Sin (Time.unscaledTime * 3) * 10, Screen.height/4, Screen.height/4), logo);
		
		// Unscaled time keeps the fade running at timeScale 0, and the clamp stops alpha at 1: 0.2
		// s into the 0.4 s fade gives alpha 0.5.
		menuFadeTimer += 1 * Time.unscaledDeltaTime;
		menuFadeTimer = Mathf.Min(menuFadeTimer, menuFadeTime);

		Color color = GUI.color;
		color.a = Mathf.Lerp(0, 1, menuFadeTimer/menuFadeTime);

		GUI.color = color;
		
		GUI.skin = skin;
		
		// A 400 px column starting 200 px left of center, so it is centered, running from 75 px
		// down to the bottom.
		GUILayout.BeginArea(new Rect(Screen.width/2 - 200, menuTopStart, menuWidth, Screen.height - menuTopStart));
		GUILayout.BeginVertical ();
	}
	
	
	void EndBasicGUI()
	{
		GUILayout.EndVertical ();
		GUILayout.EndArea ();
	}
	
	const int menuWidth = 400;
	const int menuTopStart = 75;
	const int normalSpace = 35;
	const int smallSpace = 10;
	
	void DrawGameGUI()
	{
		if(GUILayout.Button("Back"))
		{
			mode = MenuMode.pause;
		}
		GUILayout.Space (normalSpace);
		if(GUILayout.Button("Delete save data"))
		{
			mode = MenuMode.deleteSave;
		}
	}
	
	void DrawDeleteGUI()
	{
		GUILayout.Label ("ARE YOU SURE?");
		
		
		GUILayout.Space (normalSpace);
		if(GUILayout.Button ("Delete save data for real"))
		{
			Debug.Log ("Make this delete save data");
		}
		
		if(GUILayout.Button ("Nevermind"))
		{
			mode = MenuMode.game;
		}
	}
	
	void DrawPauseGUI()
	{
		if(GUILayout.Button ("Return to game"))
		{
			mode = MenuMode.none;
		}
		GUILayout.Space (normalSpace);
		if(GUILayout.Button ("Game Settings"))
		{
			mode = MenuMode.game;
		}
		if(GUILayout.Button ("Video Settings"))
		{
			mode = MenuMode.screen;
		}
		if(GUILayout.Button ("Audio Settings"))
		{
			mode = MenuMode.audio;
		}
		GUILayout.Space (normalSpace);
		if(GUILayout.Button ("Quit"))
		{
			mode = MenuMode.quit;
		}
	}
	
	void DrawQuitGUI()
	{
		GUILayout.Label ("ARE YOU SURE?");
		
		
		GUILayout.Space (normalSpace);
		if(GUILayout.Button ("Quit for real"))
		{
			Application.Quit ();
		}
		
		if(GUILayout.Button ("Nevermind"))
		{
			mode = MenuMode.pause;
		}
	}
	
	void DrawAudioGUI()
	{
		if(GUILayout.Button ("Back"))
		{
			mode = MenuMode.pause;
		}
		
		GUILayout.Space (normalSpace);
		
		GUILayout.Label ("SOUND EFFECTS VOLUME");
		GUILayout.Space (smallSpace);
		
		// Runs every frame the audio menu is open, so the category volume is set again even
		// without a click.
		sfxInt = GUILayout.SelectionGrid(sfxInt, volStrings, volStrings.Length);
		sfxVol = sfxInt / 4f;
		
		AudioController.SetCategoryVolume("SFX", sfxVol);
		
		GUILayout.Space (normalSpace);
		
		GUILayout.Label("MUSIC VOLUME");
		GUILayout.Space (smallSpace);
		
		musicInt = GUILayout.SelectionGrid(musicInt, volStrings, volStrings.Length);
		musicVol = musicInt / 4f;
		
		AudioController.SetCategoryVolume("Music", musicVol);
	}
	
	void DrawScreenGUI()
	{
		if(GUILayout.Button ("Back"))
		{
			mode = MenuMode.pause;
		}
		
		GUILayout.Space (normalSpace);
		
		GUILayout.Label ("SET WINDOW MODE");
		GUILayout.Space (smallSpace);
		
		int lastScreenGridInt = screenGridInt;
		// SelectionGrid returns the index every frame, so ChangeScreenSetting runs only when the
		// choice actually changes.
		screenGridInt = GUILayout.SelectionGrid(screenGridInt, screenStrings, screenStrings.Length);
		
		if(screenGridInt != lastScreenGridInt)
		{
			ChangeScreenSetting (screenGridInt);
		}
		
		GUILayout.Space (normalSpace);
		
		GUILayout.Label("SET RESOLUTION");
		GUILayout.Space (smallSpace);
		
		// Labels are rebuilt each frame as width x height and laid out three per row.
		string[] resStrings = new string[resolutions.Length];
		for(int i = 0; i < resolutions.Length; i++)
			resStrings[i] = resolutions[i].width + " x " + resolutions[i].height;
		
		int lastResGridInt = resGridInt;
		resGridInt = GUILayout.SelectionGrid(resGridInt, resStrings, 3);
		if(resGridInt != lastResGridInt)
		{
			ChangeResolution(resGridInt);
		}
	}


	void ChangeScreenSetting(int setting)
	{
		// Index 0 (Fullscreen) gives true and any other index false; the selected resolution is
		// then applied again with the new mode.
		if(setting < 1)
		{
			fullScreen = true;
		}
		else
		{
			fullScreen = false;
		}
		
		ChangeResolution (resGridInt);
		Debug.Log ("Changed Screen Setting to: " + fullScreen);
	}

	void ChangeResolution(int resIndex)
	{
		// resIndex must be a valid index into resolutions.
		Screen.SetResolution(resolutions[resIndex].width, resolutions[resIndex].height, fullScreen);
		Debug.Log ("Changed resolution to: " + Screen.currentResolution);
	}

	void ChangeQuality(int qualityInt)
	{
		QualitySettings.SetQualityLevel(qualityInt, true);
		Debug.Log ("Changed quality to: " + qualityInt);
	}
}
