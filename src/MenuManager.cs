/*
 * Controls the main menu scene. Each GUI pass it dims the screen, draws the title and the left
 * button column, and then, based on currentPage, draws the options, leaderboard or level-selection
 * panel. OptionsControl, LeaderboardControl and UserControl are fetched as sibling components on
 * the same GameObject. currentPage is shared state: the Ok buttons of OptionsControl and
 * LeaderboardControl also write it, and Escape resets it. At Start, a logged-in user's level-1
 * score is fetched; the second-level button stays disabled until that score reaches the goal.
 */
using UnityEngine;
using System;
using System.Collections;

[System.Serializable]
public class MenuManager : MonoBehaviour
{


    public AudioClip audioClick;
    public GUISkin menuSkin;
    public Texture2D darkTexture;
    public Texture2D divider;
    /// <summary>
    /// Filled by HandleGetUserResults and compared with GlobalControl.levelGoalScore to unlock the
    /// second level.
    /// </summary>
    public int scoreLevel1;

    private float savedTimeScale;

    public Page currentPage;

    // ------------------------------------ End of Public and Private Variables ------------------------------------

    public virtual void Start()
    {
        // Time.timeScale is global and persists across scene loads, so it is set back to normal
        // speed here.
        Time.timeScale = 1;
        currentPage = Page.Main;
        // A user id of -1 means no user, so no score is fetched.
        if (GlobalControl.globalUserId != -1) StartCoroutine(HandleGetUserResults(GlobalControl.globalUserId, 1));
    }

    public virtual void Update()
    {
        // Escape clears the leaderboard arrays and returns to the main page from any panel.
        if (Input.GetKeyDown("escape"))
        {
            ((LeaderboardControl)GetComponent(typeof(LeaderboardControl))).ResetRanking();
            currentPage = Page.Main;
        }
    }

    public virtual void OnGUI()
    {
        // The dark texture covers the screen at 10% alpha; alpha is then set back to 1 so later
        // controls draw opaque.
        GUI.depth = 1;
        Color color = GUI.color;
        color.a = 0.1f;
        GUI.color = color;
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), darkTexture);
        color = GUI.color;
        color.a = 1;
        GUI.color = color;

        GUI.skin = menuSkin;
        DisplayTitle();
        DisplayMenu();

        switch (currentPage)
        {
            case Page.Options:
                ((OptionsControl)GetComponent(typeof(OptionsControl))).DisplayOptions();
                break;
            case Page.Leaderboard:
                // The flag is cleared before the coroutine starts, because OnGUI runs several
                // times per frame and would otherwise start duplicate requests.
                if (((LeaderboardControl)GetComponent(typeof(LeaderboardControl))).rankingUpdate)
                {
                    ((LeaderboardControl)GetComponent(typeof(LeaderboardControl))).rankingUpdate = false;
                    StartCoroutine(((LeaderboardControl)GetComponent(typeof(LeaderboardControl))).HandleGetRanking());
                }
                ((LeaderboardControl)GetComponent(typeof(LeaderboardControl))).DisplayLeaderboard();
                break;
            case Page.LevelSelection:
                DisplayLevelSelection();
                break;
        }
    }

    // ------------------------------------ Begin of Display Functions ------------------------------------

    public virtual void DisplayTitle()
    {
        GUI.Label(new Rect(30,80,775,115),"VIRTUAL PC");
    }

    public virtual void DisplayMenu()
    {
        // Since && binds tighter than ||, the buttons are disabled when the page is neither Main
        // nor LevelSelection, or when UserControl is not available.
        if (currentPage != Page.Main && currentPage != Page.LevelSelection || !((UserControl)GetComponent(typeof(UserControl))).avaliable) GUI.enabled = false;

        // New Game button
        if (GUI.Button(new Rect(30,Screen.height-360,185,70),"New Game"))
        {
            audio.PlayOneShot(audioClick, 0.5f);
            // For a logged-in user, New Game toggles the level-selection panel; a guest (id -1)
            // goes straight to level 1.
            if (currentPage == Page.LevelSelection) currentPage = Page.Main;
            else
            {
                if (GlobalControl.globalUserId != -1) currentPage = Page.LevelSelection;
                else
                {
                    GlobalControl.globalLevelId = 1;
                    Application.LoadLevel("Level1Scene");
                }
            }
        }

        // Leaderboard button
        if (GUI.Button(new Rect(30,Screen.height-290,225,70),"Leaderboard"))
        {
            audio.PlayOneShot(audioClick, 0.5f);
            ((LeaderboardControl)GetComponent(typeof(LeaderboardControl))).rankingUpdate = true;
            currentPage = Page.Leaderboard;
        }

        // Options button
        if (GUI.Button(new Rect(30,Screen.height-220,140,70),"Options"))
        {
            audio.PlayOneShot(audioClick, 0.5f);
            currentPage = Page.Options;
        }

        // Quit button
        if (GUI.Button(new Rect(30,Screen.height-150,75,70),"Quit"))
        {
            audio.PlayOneShot(audioClick, 0.5f);
            Application.Quit();
        }

        // Restores GUI.enabled so later panels are not left disabled.
        GUI.enabled = true;
    }

    public virtual void DisplayLevelSelection()
    {
        if (!((UserControl)GetComponent(typeof(UserControl))).avaliable) GUI.enabled = false;

        int metrics = GUI.skin.GetStyle("Button").fontSize;
        // This shrinks the shared Button style; it must be restored at the end, or the main menu
        // buttons would shrink on the next pass.
        GUI.skin.GetStyle("Button").fontSize = metrics - 15;

        GUI.Box(new Rect(310,Screen.height-390,divider.width+10, divider.height),divider);

        if (GUI.Button(new Rect(330,Screen.height-375,140,45),"First level"))
        {
            GlobalControl.globalLevelId = 1;
            audio.PlayOneShot(audioClick, 0.5f);
            Application.LoadLevel("Level1Scene");
        }

        // From here on the second-level button is disabled until the level-1 score reaches the
        // goal; if UserControl is unavailable, it is already disabled.
        if (scoreLevel1 < GlobalControl.levelGoalScore) GUI.enabled = false;

        if (GUI.Button(new Rect(330,Screen.height-315,175,45),"Second level"))
        {
            GlobalControl.globalLevelId = 2;
            audio.PlayOneShot(audioClick, 0.5f);
            Application.LoadLevel("Level2Scene");
        }

        GUI.skin.GetStyle("Button").fontSize = metrics;

        GUI.enabled = true;
    }

    // ------------------------------------ End of Display Functions ------------------------------------

    // ------------------------------------ Begin of Logic Functions ------------------------------------

    public virtual IEnumerator HandleGetUserResults(int userId, int levelId)
    {
        // For user 7 on level 1 the query is "?user_id=7&level_id=1".
        string getPersonalResults_URL = GlobalControl.getUserResultsURL +"?user_id=" + userId + "&" + "level_id=" + levelId;
        WWW getPersonalResultsReader = new WWW(getPersonalResults_URL);
        yield return getPersonalResultsReader;

        if (getPersonalResultsReader.error == null && getPersonalResultsReader.text != "error")
        {
            string[] userResults = getPersonalResultsReader.text.Split(("|")[0]);
            // The first pipe-separated field is the score; if int.Parse throws, the coroutine ends
            // and scoreLevel1 keeps its old value.
            scoreLevel1 = int.Parse(userResults[0]);
        }
    }
    // ------------------------------------ End of Logic Functions ------------------------------------
    public virtual void Main() { }
}
