/*
 * Fetches one level's top-15 ranking from a web endpoint and draws it as a centered IMGUI window,
 * or a connection-error window if the fetch fails. MenuManager drives it: while its page is
 * Leaderboard, its OnGUI starts HandleGetRanking as a coroutine whenever rankingUpdate is true,
 * clearing the flag first, and then calls DisplayLeaderboard on every GUI pass. The response is
 * parsed into three parallel 15-slot arrays. The Ok button sends MenuManager back to its main
 * page. Next and Prev switch between levels 1 and 2 and set rankingUpdate, so the next pass starts
 * a new fetch.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class LeaderboardControl : MonoBehaviour
{
    public AudioClip audioClick;
    public Texture2D unableToConnectFrame;
    public GUISkin leaderboardSkin;
    public Texture2D leaderboardFrame;
    public Texture2D userRankFrame;
    /// <summary>
    /// Read and cleared by MenuManager; when true, the next leaderboard draw starts a new fetch.
    /// </summary>
    public bool rankingUpdate = true;

    /// <summary>
    /// Parallel arrays indexed by rank minus one; a null name slot is drawn as "-" placeholders.
    /// </summary>
    private string[] rankingNames = new string[15];
    private string[] rankingScores = new string[15];
    private string[] rankingTime = new string[15];
    /// <summary>
    /// The navigation buttons only ever move this between 1 and 2.
    /// </summary>
    private int leaderboardLevel = 1;
    /// <summary>
    /// Chooses between the leaderboard and the error window; set on each finished fetch.
    /// </summary>
    private bool rankingAvaliable = true;

    // ------------------------------------ Begin of GUI Functions ------------------------------------

    public virtual void BeginBox(int width, int height, Texture2D frame)
    {
        // Centers the area using integer division, e.g. a 1024-wide screen and a 400-wide frame
        // give x = (1024 - 400) / 2 = 312.
        GUILayout.BeginArea(new Rect((Screen.width - width) / 2, (Screen.height - height) / 2, width, height), frame);
    }

    /// <summary>
    /// Must follow BeginBox, because it closes the area BeginBox opened; button rectangles are
    /// relative to that area.
    /// </summary>
    public virtual void EndBox(int width, int height)
    {
        // Back to main menu
        if (GUI.Button(new Rect(width / 2 - 15, height - 36, 30, 36), "Ok"))
        {
            audio.PlayOneShot(audioClick, 0.5f);
            // Clearing the arrays here means reopening the leaderboard shows blank rows rather
            // than the previous level's data while the new fetch runs.
            ResetRanking();
            ((MenuManager)GetComponent(typeof(MenuManager))).currentPage = Page.Main;
        }

        // Navigation buttons
        if (rankingAvaliable)
        {
            // Next is active only on level 1 and Prev only on level 2.
            if (leaderboardLevel == 1)
            {
                if (GUI.Button(new Rect(width - 80, height - 36, 50, 36), "Next"))
                {
                    audio.PlayOneShot(audioClick, 0.5f);
                    leaderboardLevel += 1;
                    rankingUpdate = true;
                }
            }
            else
            {
                // A disabled copy is drawn so the button stays visible; GUI.enabled is restored so
                // later controls stay clickable.
                GUI.enabled = false;
                GUI.Button(new Rect(width - 80, height - 36, 50, 36), "Next");
                GUI.enabled = true;
            }
            if (leaderboardLevel == 2)
            {
                if (GUI.Button(new Rect(25, height - 36, 50, 36), "Prev"))
                {
                    audio.PlayOneShot(audioClick, 0.5f);
                    leaderboardLevel -= 1;
                    rankingUpdate = true;
                }
            }
            else
            {
                GUI.enabled = false;
                GUI.Button(new Rect(25, height - 36, 50, 36), "Prev");
                GUI.enabled = true;
            }
        }
        GUILayout.EndArea();
    }

    // ------------------------------------ End of GUI Functions ------------------------------------

    // ------------------------------------ Begin of Ranking Functions ------------------------------------

    public virtual IEnumerator HandleGetRanking()
    {
        // For level 2 the query is "?level_id=2&num_ranks=15".
        string getRanking_URL = GlobalControl.getRankingURL +"?level_id=" + leaderboardLevel + "&" + "num_ranks=" + 15;
        WWW getRankingReader = new WWW(getRanking_URL);
        // Suspends until the request finishes; until then the arrays and rankingAvaliable keep
        // their previous values.
        yield return getRankingReader;

        // A body that is exactly "error" counts as failure, like a transport error.
        if (getRankingReader.error == null && getRankingReader.text != "error")
        {
            rankingAvaliable = true;
            SaveRanking(getRankingReader.text);
        }
        else
        {
            ResetRanking();
            rankingAvaliable = false;
        }
    }

    public virtual void SaveRanking(string text)
    {
        // Starts from empty arrays, so when fewer than 15 lines arrive the remaining slots stay
        // null.
        ResetRanking();

        // Splits on the newline character, e.g. "ann|120|65.5\nbob|90|80" gives two entries.
        string[] userRankings = text.Split(("\n")[0]);

        int i = 0;
        string line = "";
        string[] userInfo;
        for (int index = 0; index < userRankings.Length; ++index) {
        	line = userRankings[index];
            if (line != string.Empty)
            {
                // Each line is name|score|time; the third field is parsed as a float and formatted
                // by GlobalControl.GetTime.
                userInfo = line.Split(("|")[0]);
                rankingNames[i] = userInfo[0];
                rankingScores[i] = userInfo[1];
                rankingTime[i] = GlobalControl.GetTime(float.Parse(userInfo[2]));
            }
            // The slot index advances for empty lines too, so an empty line leaves that rank
            // blank.
            i += 1;
        }
    }

    // ------------------------------------ End of Ranking Functions ------------------------------------

    // ------------------------------------ Begin of Display Functions ------------------------------------
    public virtual void DisplayLeaderboard()
    {
        GUI.skin = leaderboardSkin;
        // This is the skin's shared Label style, so the fontSize and alignment changes below
        // affect every later label until they are set again.
        GUIStyle style = GUI.skin.GetStyle("Label");

        if (rankingAvaliable)
        {
            BeginBox(leaderboardFrame.width, leaderboardFrame.height, leaderboardFrame);

            // The four column widths add up to the full frame width: 20% + 30% + 25% + 25%.
            float width1 = leaderboardFrame.width * 0.2f;
            float width2 = leaderboardFrame.width * 0.3f;
            float width3 = leaderboardFrame.width * 0.25f;
            float width4 = leaderboardFrame.width * 0.25f;

            style.fontSize = 30;

            GUILayout.Label("LEVEL "+leaderboardLevel+": Leaderboard\n");

            style.fontSize = 25;
            style.alignment = TextAnchor.MiddleCenter;
            GUILayout.BeginHorizontal();
            DisplayRow("Rank", width1, "Username", width2, "Score", width3, "Time", width4);
            GUILayout.EndHorizontal();
            style.alignment = TextAnchor.UpperCenter;

            style.fontSize = 20;
            // All 15 rows are always drawn, whether filled or not.
            for (int rank = 0; rank < 15; rank++)
            {
                // The current user's row gets the userRankFrame box drawn just above it.
                if (rankingNames[rank] != string.Empty && rankingNames[rank] == GlobalControl.globalUsername)
                {
                    GUILayout.Box(userRankFrame);
                }
                GUILayout.BeginHorizontal();
                if (rankingNames[rank] != null)
                {
                    DisplayRow(string.Empty + (rank + 1), width1, rankingNames[rank], width2, rankingScores[rank], width3, rankingTime[rank], width4);
                }
                else
                {
                    DisplayRow(string.Empty + (rank + 1), width1, "-", width2, "-", width3, "-", width4);
                }
                GUILayout.EndHorizontal();
            }
            EndBox(leaderboardFrame.width, leaderboardFrame.height);
        }
        else
        {
            BeginBox(unableToConnectFrame.width, unableToConnectFrame.height, unableToConnectFrame);

            style.fontSize = 30;
            GUILayout.Label("LEADERBOARD\n");

            style.fontSize = 25;
            style.alignment = TextAnchor.MiddleCenter;
            GUILayout.Label("Unable to connect to the database.\n Try again later.");
            style.alignment = TextAnchor.UpperCenter;

            EndBox(unableToConnectFrame.width, unableToConnectFrame.height);
        }
    }

    public virtual void DisplayRow(string col1, float width1, string col2, float width2, string col3, float width3, string col4, float width4)
    {
        GUILayout.Label(col1,GUILayout.Width(width1));
        GUILayout.Label(col2,GUILayout.Width(width2));
        GUILayout.Label(col3,GUILayout.Width(width3));
        GUILayout.Label(col4,GUILayout.Width(width4));
    }

    // ------------------------------------ End of Display Functions ------------------------------------

    // ------------------------------------ Begin of Reset Functions ------------------------------------
    public virtual void ResetRanking()
    {
        rankingNames = new string[15];
        rankingScores = new string[15];
        rankingTime = new string[15];
    }
    // ------------------------------------ End of Reset Functions ------------------------------------
    public virtual void Main() { }
}
