/*
 * Static values shared across the game: the selected level, the logged-in user, the goal score and
 * the server endpoint strings, plus a time formatter. Static fields keep their values between
 * scene loads.
 */
using UnityEngine;

[System.Serializable]
public class GlobalControl : MonoBehaviour
{	
	[System.NonSerialized]
	public static int globalLevelId = 0;
	[System.NonSerialized]
	public static string globalServerIp = "127.0.0.1";
	[System.NonSerialized]
	public static string loginURL = "http://" + globalServerIp + "/login.php";
	[System.NonSerialized]
	public static string registerURL = "http://" + globalServerIp + "/register.php";
	[System.NonSerialized]
	public static string setResultsURL = "http://" + globalServerIp + "/setResults.php";
	[System.NonSerialized]
	public static string getUserResultsURL = "http://" + globalServerIp + "/getUserResults.php";
	[System.NonSerialized]
	public static string getRankingURL = "http://" + globalServerIp + "/getRanking.php";
	[System.NonSerialized]
	public static int globalUserId = -1;
	[System.NonSerialized]
	public static string globalUsername = string.Empty;
	[System.NonSerialized]
	public static int levelGoalScore = 70;
	
	public static string GetTime(float timer)
	{
		// For example, 125.7 gives "02:05"; minutes never wrap, so 3700 gives "61:40".
		int seconds = (int)(timer % 60);
		int minutes = (int)(timer / 60);
		
		return string.Format("{0:00}:{1:00}", minutes, seconds);
	}

	public static void AjustServerIp(string newIp)
	{
		globalServerIp = newIp;
		loginURL = "http://" + newIp + "/login.php";
		registerURL = "http://" + newIp + "/register.php";
		setResultsURL = "http://" + newIp + "/setResults.php";
		getUserResultsURL = "http://" + newIp + "/getUserResults.php";
		getRankingURL = "http://" + newIp + "/getRanking.php";
	}
}
