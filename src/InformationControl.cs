/*
 * Shows the level's instruction page, which starts open, over a darkened screen until play begins.
 * Tutorial Start and Quick Start set GameManager's tutorialActive, move its state to introduction,
 * fade in the info icon and close the page. After that, H or the icon reopens the page and Resume
 * closes it. GameManager reads displayPage to block answering while the page is open.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class InformationControl : MonoBehaviour
{
	
	public AudioClip audioClick;
	public GUIStyle infoImageStyle;
	public GUISkin infoSkin;
	public Texture2D infoFrame;
	public Texture2D divider;
	public Texture2D darkTexture;
	public bool displayPage;
	/// <summary>
	/// Stays false until a start button is pressed; it blocks the H key and selects start buttons
	/// over Resume.
	/// </summary>
	private bool gameStarted;
	/// <summary>
	/// Alpha of the info toggle icon; it stays 0 until DisplayBook fades it in.
	/// </summary>
	private float guiAlpha;
	private int currentLevelId;
	
	public InformationControl()
	{
		displayPage = true;
	}
	
	public void Start()
	{
		currentLevelId = GlobalControl.globalLevelId;
	}
	
	public void Update()
	{
		if (Input.GetKeyDown(KeyCode.H) && gameStarted
			&& ((PauseControl)GetComponent(typeof(PauseControl))).currentPage == Page.None)
			displayPage = !displayPage;
	}
	
	public void OnGUI()
	{
		// Depth 0 draws above the HUD's depth 1.
		GUI.depth = 0;		
		
		Color guiColor;
		if (!gameStarted)
		{
			guiColor = GUI.color;
			guiColor.a = 0.5f;
			GUI.color = guiColor;
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), darkTexture);
			// Alpha returns to 1 so the page is drawn fully opaque.
			guiColor = GUI.color;
			guiColor.a = 1;
			GUI.color = guiColor;
		}
		
		if (displayPage)
		{			
			DisplayInfo();
		}
		
		// The icon's alpha is set after DisplayInfo, so the fade does not affect the page.
		guiColor = GUI.color;
		guiColor.a = guiAlpha;
		GUI.color = guiColor;
		// The toggle can only open the page, because a click that returns false is ignored; the
		// page is closed with Resume or H.
		if (GUI.Toggle(new Rect (Screen.width - 77, 13, 64, 64), displayPage, "", infoImageStyle))
			displayPage = true;
	}

	public void BeginBox(int width, int height, Texture2D frame)
	{
		// Centers the area with integer division; an 800x600 frame on a 1920x1080 screen starts at
		// (560, 240).
		GUILayout.BeginArea(new Rect((Screen.width - width) / 2, (Screen.height - height) / 2, width, height), frame);
	}

	public void EndBox(int width, int height)
	{
		// Controls are disabled while a pause page is shown; GUI.enabled is restored before the
		// area ends.
		if (((PauseControl)GetComponent(typeof(PauseControl))).currentPage != Page.None)
			GUI.enabled = false;
			
		if (!gameStarted)
		{
			GUILayout.BeginHorizontal();
			// Buttons sit centered at one quarter and three quarters of the width; at width 800
			// they start at x 140 and x 550.
			if (GUI.Button(new Rect(width / 4 - 60, height - 36, 120, 36), "Tutorial Start"))
			{
				audio.PlayOneShot(audioClick, 0.5f);
				DisplayBook();
				((GameManager)GetComponent(typeof(GameManager))).tutorialActive = true;
				((GameManager)GetComponent(typeof(GameManager))).currentState = LevelState.introduction;
				gameStarted = true;				
				displayPage = false;
			}
			if (GUI.Button(new Rect(width / 4 * 3 - 50, height - 36, 100, 36), "Quick Start"))
			{
				audio.PlayOneShot(audioClick, 0.5f);
				DisplayBook();
				((GameManager)GetComponent(typeof(GameManager))).tutorialActive = false;
				((GameManager)GetComponent(typeof(GameManager))).currentState = LevelState.introduction;				
				gameStarted = true;
				displayPage = false;
			}
			GUILayout.EndHorizontal();
		}
		else if (GUI.Button(new Rect(width / 2 - 35, height - 36, 70, 36), "Resume"))
		{
			audio.PlayOneShot(audioClick, 0.5f);
			displayPage = false;
		}
		
		GUI.enabled = true;
		GUILayout.EndArea();
	}

	public IEnumerator GUIFade(float start, float end, float length)
	{
		for(float i = 0.0f; i <= 1; i += Time.deltaTime * (1/length)) 
		{
			guiAlpha = Mathf.Lerp(start, end, i);
			yield return null;
		}
		guiAlpha = end;
	}

	public void DisplayBook()
	{
		StartCoroutine(GUIFade(0, 1, 3));
	}

	public void HideBook()
	{
		StartCoroutine(GUIFade(1, 0, 3));
	}
	
	public void DisplayInfo()
	{	
		GUI.skin = infoSkin;
		BeginBox(infoFrame.width, infoFrame.height, infoFrame);
		
		//Initiate Label
		GUIStyle labelStyle = GUI.skin.GetStyle("Label");
		// This changes the skin's shared Label style, so the alignment is reset to UpperCenter at
		// the end so the next pass starts centered.
		labelStyle.fontSize = 30;
		GUILayout.Label("LEVEL " + currentLevelId + ": Instructions");
		
		//Description
		labelStyle.fontSize = 25;
		labelStyle.alignment = TextAnchor.UpperLeft;
		GUILayout.Label("DESCRIPTION:");
		// Only id 1 gets the first text; any other id shows the second-level description.
		if (currentLevelId == 1)
			GUILayout.Label("In this first level you will have to answer some questions about external components of a desktop computer.");
		else
			GUILayout.Label("In this second level you will have to answer some questions about internal components of a desktop computer.");
		GUILayout.Box(divider);
			
		//Objective
		GUILayout.Label("OBJECTIVE:");
		GUILayout.Label("The goal is to get a total score equal or higher than " + GlobalControl.levelGoalScore + ". Each correct answer adds " +
			((GameManager)GetComponent(typeof(GameManager))).answerScore + 
			" score points. Remember to answer as fast as possible.");
		GUILayout.Box(divider);
		
		//Controls
		GUILayout.Label("CONTROLS:");
		GUILayout.Label("- Arrows: move around the computer\n- Mouse left button: select a component\n- Mouse wheel: zoom in and out\n- Esc: pause game and display menu");
		labelStyle.alignment = TextAnchor.UpperCenter;
		
		EndBox(infoFrame.width, infoFrame.height);
	}
}
