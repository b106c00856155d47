/*
 * Runs an Escape-key pause menu. Escape moves between the Page states None, Main and Options,
 * while PauseGame and UnPauseGame freeze and restore the global time scale and audio. OnGUI draws
 * the menu only while Time.timeScale is zero, so the paused state comes from the time scale rather
 * than from currentPage. The menu buttons resume play, reload the level, open the options drawn by
 * OptionsControl, or return to the main menu.
 */
using UnityEngine;

[System.Serializable]
public class PauseControl : MonoBehaviour
{   
	public GUISkin menuSkin;
	public Texture2D darkTexture;

	public GUISkin userPanelSkin;
	public Texture2D divider;

	/// <summary>
	/// Time scale in effect before PauseGame, put back on unpause or quit.
	/// </summary>
	float savedTimeScale;

	public Page currentPage;

	void Start()
	{
		// Time.timeScale is global, so a zero left from another scene would otherwise show the
		// menu at once.
		Time.timeScale = 1;
		currentPage = Page.None;
	}

	void LateUpdate()
	{
		// From play Escape opens the menu, from the main page it resumes, and from Options it
		// steps back to the main page without resuming.
		if (Input.GetKeyDown("escape"))
		{
			switch (currentPage)
			{
				case Page.None:
					PauseGame();
					break;
				case Page.Main:
					UnPauseGame();
					break;
				case Page.Options:
					currentPage = Page.Main;
					break;
			}
		}
	}

	void OnGUI()
	{
		int depth = 0;
		float darkLayerAlpha = 0.85f;

		if (IsGamePaused())
		{
			GUI.depth = depth;

			GUIStyle labelStyle;

			//setting alpha background
			Color bgColor = GUI.color;
			bgColor.a = darkLayerAlpha;
			GUI.color = bgColor;
			// Full-screen overlay at 0.85 alpha dims the scene behind the menu.
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), darkTexture);

			// reseting alpha
			Color resetColor = GUI.color;
			resetColor.a = 1f;
			GUI.color = resetColor;

			// GUI pause menu
			GUI.skin = menuSkin;
			DisplayTitle(); 
			DisplayMenu();

			if (currentPage == Page.Options)
				GetComponent<OptionsControl>().DisplayOptions();

			GUI.skin = userPanelSkin;
			labelStyle = GUI.skin.GetStyle("Label");
			
			labelStyle.fontSize = 30;
			GUILayout.BeginArea(new Rect(Screen.width - 220 - 30, 30, 220, 176));
			// A user id of -1 means no one is logged in.
			if (GlobalControl.globalUserId != -1)
			{
				GUI.Label(new Rect(7, 5, 70, 40), "Logged");
				GUILayout.Box(divider);
				GUI.Label(new Rect(100, 5, 150, 40), GlobalControl.globalUsername);
			}
			else
			{
				GUILayout.Box(divider);
				GUI.Label(new Rect(100, 5, 150, 40), "Not logged in");
			}
			GUILayout.EndArea();
		}
	}

	public void DisplayTitle()
	{
		GUI.Label(new Rect(30, 80, 775, 115), "GAME PAUSED");
	}

	public void DisplayMenu()
	{
		// Under Options the main buttons stay visible but disabled; GUI.enabled is reset at the
		// end so later GUI calls are not greyed out.
		if (currentPage == Page.Options)
			GUI.enabled = false;
		if (GUI.Button(new Rect(30, Screen.height - 360, 160, 70), "Continue"))
			UnPauseGame();
		if (GUI.Button(new Rect(30, Screen.height - 290, 240, 70), "Restart Level"))
		{
			UnPauseGame();
			// Unpausing first matters because the time scale is global and would stay at zero in
			// the reloaded scene.
			Application.LoadLevel(Application.loadedLevelName);
		}
		if (GUI.Button(new Rect(30, Screen.height - 220, 140, 70), "Options"))
			this.currentPage = Page.Options;
		if (GUI.Button(new Rect(30, Screen.height - 150, 75, 70), "Quit"))
		{
			GlobalControl.globalLevelId = 0;

			Time.timeScale = savedTimeScale;
			AudioListener.pause = false;
			Application.LoadLevel("MainMenuScene");
		}
		GUI.enabled = true;
	}

	public void PauseGame()
	{
		// Saving the scale before zeroing lets UnPauseGame return to any earlier scale, for
		// example 0.5 rather than 1.
		savedTimeScale = Time.timeScale;
		AudioListener.pause = true;
		Time.timeScale = 0;
		currentPage = Page.Main;
	}

	public void UnPauseGame()
	{
		AudioListener.pause = false;
		Time.timeScale = savedTimeScale;
		currentPage = Page.None;
	}

	public bool IsGamePaused()
	{
		// Any other code that sets the time scale to 0 also makes this menu appear.
		return Time.timeScale == 0;
	}
}
