/*
 * Shows an end-of-level results panel and exchanges personal records with a web service.
 * ShowResults copies the score and time from GameManager, waits three seconds, then fades the
 * panel in over three seconds through GUIFade. HandleGetUserResults fills the old record from a
 * pipe-separated reply. HandleSetResults uploads the new result and sets getResults and
 * updateResults, which OnGUI reads to choose its labels. The panel buttons reload the level, go on
 * to the next level, or return to the main menu, and they are disabled while the pause menu is
 * open.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ResultsControl : MonoBehaviour
{
	public AudioClip audioClick;

	public GUISkin resultsSkin;
	public Texture2D resultsFrame;

	/// <summary>
	/// Set by ShowResults; until then OnGUI draws nothing.
	/// </summary>
	bool displayPage;
	/// <summary>
	/// Panel opacity, driven from 0 to 1 by GUIFade.
	/// </summary>
	float guiAlpha;

	int score;
   	string time;
   	int recordScore;
   	string recordTime;
   	int currentLevelId;

   	/// <summary>
   	/// getResults is set when the upload request succeeds; updateResults is set when the server
   	/// also answers "updated", shown as a new record.
   	/// </summary>
   	public bool getResults, updateResults;

	void Start()
	{
      	// -1 means no stored record has arrived yet, and OnGUI checks for it before showing
      	// recordScore.
      	recordScore = -1;

		currentLevelId = GlobalControl.globalLevelId;
	}
	
	void OnGUI()
	{
		if (displayPage)
		{
			GUI.depth = 1;	         

			GUIStyle labelStyle;

			// alpha
			Color guiColor = GUI.color;
			// This alpha applies to everything drawn after it in the panel, which is how the fade
			// shows.
			guiColor.a = guiAlpha;
			GUI.color = guiColor;

			GUI.skin = resultsSkin;
			BeginBox(resultsFrame.width, resultsFrame.height, resultsFrame);

			labelStyle = GUI.skin.GetStyle("Label");
			labelStyle.fontSize = 30;
			GUILayout.Label("LEVEL " + currentLevelId + ": Results");

			labelStyle.fontSize = 25;

			if (GlobalControl.globalUserId != -1)
			{
	            // Three cases: a stored record arrived; the upload succeeded but no record was
	            // read, shown as dashes; or neither succeeded, reported as a connection failure.
	            if (recordScore != -1)
					GUILayout.Label(GlobalControl.globalUsername + "'s old personal Record:\n" + "Score: " + recordScore + " \t Time: " + recordTime); 
	            else if (getResults == true)
					GUILayout.Label(GlobalControl.globalUsername + "'s old personal Record:\n" + "Score: - \t Time: -");
				else
					GUILayout.Label(GlobalControl.globalUsername + "'s old personal Record:\n" + "Unable to connect to the database");

	            if (updateResults == true)
					GUILayout.Label("New Record:\n" + "Score: " + score + " \t Time: " + time);
				else
					GUILayout.Label("New Result:\n" + "Score: " + score + " \t Time: " + time);
			}
			else
	            GUILayout.Label("\nNew Result:\n" + "Score: " + score + " \t Time: " + time);

			labelStyle.alignment = TextAnchor.UpperCenter;
			EndBox(resultsFrame.width, resultsFrame.height);
		}
	}

	public void BeginBox(int width, int height, Texture2D frame)
	{
		// Centres the area on screen: a 400x300 frame on a 1280x720 screen starts at (440, 210).
		GUILayout.BeginArea(new Rect((Screen.width - width) / 2, (Screen.height - height) / 2, width, height), frame);
	}

	public void EndBox(int width, int height)
	{
		// Any open pause page disables these buttons, so clicks meant for the pause menu do not
		// trigger them.
		if (GetComponent<PauseControl>().currentPage != Page.None)
			GUI.enabled = false;

		// Next level is offered only after a completed goal on a level other than 2; otherwise the
		// second button returns to the main menu.
		if (GetComponent<GameManager>().goalComplete && currentLevelId != 2)
		{
			GUILayout.BeginHorizontal();
			// Each button is centred on a quarter point of the width: with width 400, this one
			// starts at 400/4-50 = 50 and the second at 300-50 = 250, both in the bottom 36
			// pixels.
			if (GUI.Button(new Rect(width / 4 - 50, height - 36, 100, 36), "Try again"))
			{
				audio.PlayOneShot(audioClick, 0.5f);
				Application.LoadLevel(Application.loadedLevelName);
			}
			if (GUI.Button(new Rect(width / 4 * 3 - 50, height - 36, 100, 36), "Next level"))
			{
				audio.PlayOneShot(audioClick, 0.5f);
				// The next level id is stored globally for the scene that loads next.
				GlobalControl.globalLevelId = currentLevelId + 1;
				Application.LoadLevel("Level2Scene");
			}
			GUILayout.EndHorizontal();
		}
		else
		{
            GUILayout.BeginHorizontal();
			if (GUI.Button (new Rect(width / 4 - 50, height - 36, 100, 36), "Try again"))	
			{
				audio.PlayOneShot(audioClick, 0.5f);
				Application.LoadLevel(Application.loadedLevelName);
			}
			if (GUI.Button (new Rect(width / 4 * 3 - 50, height - 36, 100, 36), "Main menu"))	
			{	
				audio.PlayOneShot(audioClick, 0.5f);
				GlobalControl.globalLevelId = 0;
				Application.LoadLevel("MainMenuScene");
			}
			GUILayout.EndHorizontal();
		}
		GUI.enabled = true;

		GUILayout.EndArea();
	}

	public IEnumerator GUIFade(float start, float end, float length)
    {
        // i grows by deltaTime/length each frame, so with length 3 at 60 fps it passes 1 after
        // about 180 frames; guiAlpha is then set to end exactly, because the last step can stop
        // short.
        for(float i = 0; i <= 1; i += Time.deltaTime * (1/length))
        {
            guiAlpha = Mathf.Lerp(start, end, i);
            yield return null;
        }
        guiAlpha = end;
    }

    public IEnumerator ShowResults()
    {
        score = GetComponent<GameManager>().score;
		time = GlobalControl.GetTime(GetComponent<GameManager>().time);

        yield return new WaitForSeconds(3);

        displayPage = true;
        StartCoroutine(GUIFade(0, 1, 3));
    }

    public IEnumerator HandleGetUserResults(int userId, int levelId)
    {
        string getPersonalResults_URL = 
            GlobalControl.getUserResultsURL 
            + "?user_id=" + userId
            + "&level_id=" + levelId;

        WWW getPersonalResultsReader = new WWW(getPersonalResults_URL);
            
        yield return getPersonalResultsReader;

        // A transport error or a reply of "error" leaves recordScore at -1. A good reply has the
        // form "score|time", and the time part is formatted by GlobalControl.GetTime.
        if ((getPersonalResultsReader.error == null) && 
            (getPersonalResultsReader.text != "error"))
        {
            string []userResults = getPersonalResultsReader.text.Split('|');
            recordScore = int.Parse(userResults[0]);
            recordTime = GlobalControl.GetTime(float.Parse(userResults[1]));
        }
    }

    public IEnumerator HandleSetResults(int userId, int score, float time, int levelId)
    {
        yield return new WaitForSeconds(2);	

        string setResults_URL = 
        GlobalControl.setResultsURL 
        + "?user_id=" + userId
        + "&score=" + score
        + "&time=" + time
        + "&level_id=" + levelId;

        WWW setResultsReader = new WWW(setResults_URL);

        yield return setResultsReader;

        // getResults tells OnGUI the server was reached even when no old record exists.
        if (setResultsReader.error == null)
        {
            getResults = true;

            if (setResultsReader.text == "updated")
            	updateResults = true;
        }
    }
}
