/*
 * Exercises login, registration, level unlocking, the leaderboard and saved results against the
 * in-process Server. Each test starts its own server on a free port and points the game at it
 * through Game.Start. Accounts and records are set up by calling the server's URLs directly with
 * WWW, all with the password secret, while the player's actions go through the Login and Register
 * panels. Server replies appear only after a short wait, so they are read from the screen after
 * wait 0.6 or longer.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>What needs the game server, against its stand-in.</summary>
public class ServerTests
{
	static string Get(string url) { return new WWW(url).text; }

	static void Register(string name)
	{
		Get(GlobalControl.registerURL + "?username=" + name + "&password=secret");
	}

	static int Id(string name)
	{
		// The login reply is split at |, and its first field is the user id.
		return int.Parse(Get(GlobalControl.loginURL + "?username=" + name + "&password=secret").Split('|')[0]);
	}

	static void SetRecord(string name, int level, int score, float time)
	{
		Get(GlobalControl.setResultsURL + "?user_id=" + Id(name) + "&score=" + score + "&time=" + time + "&level_id=" + level);
	}

	static string Enter(string panel, string name, string password)
	{
		// Opens the panel only when no Confirm button is shown, so a retry reuses the panel that
		// is already open.
		if (!Game.Screen.Contains("Button Confirm"))
			Game.Do("click " + panel);
		Game.Do("type " + Game.Control("TextField") + " " + name, "type " + Game.Control("PasswordField") + " " + password);
		return Game.Do("click Confirm");
	}

	[Fact]
	public void RegisterChecksNameAndPasswordThenLogsIn()
	{
		using Server server = new Server();
		// The using declaration disposes the server when the test ends, which stops it.
		Game.Start(server.port);
		Register("taken");

		// A three-letter name or password is refused at once, without waiting on the server; five
		// letters and six pass.
		Assert.Contains("Label Name is too short", Enter("Register", "bob", "secret"));
		Game.Do("wait 1");
		Assert.Contains("Label Pass is too short", Enter("Register", "bobby", "abc"));
		Game.Do("wait 1");
		// taken was registered above, so the server refuses it.
		Enter("Register", "taken", "secret");
		Assert.Contains("Label Did not register", Game.Do("wait 0.6"));
		Game.Do("wait 1");
		Enter("Register", "bobby", "secret");
		Assert.Contains("Label Registered", Game.Do("wait 0.6"));

		// A successful registration also logs the player in, shown after the message.
		Game.Do("wait 3");
		Assert.Contains("Button Logout", Game.Screen);
		Assert.Contains("Label bobby", Game.Screen);
		Assert.Equal(Id("bobby"), GlobalControl.globalUserId);
	}

	[Fact]
	public void LoginChecksDataAndLogoutAndEscapeOrAClickOutsideCancel()
	{
		using Server server = new Server();
		Game.Start(server.port);
		Register("anna");

		Assert.Contains("Label Name is too short", Enter("Login", "ann", "secret"));
		Game.Do("wait 1");
		Enter("Login", "anna", "wrong");
		Assert.Contains("Label Wrong data", Game.Do("wait 0.6"));
		Game.Do("wait 1");
		Enter("Login", "anna", "secret");
		Game.Do("wait 2");
		Assert.Contains("Label anna", Game.Screen);

		Game.Do("click Logout", "wait 0.5");
		Assert.Equal(-1, GlobalControl.globalUserId);
		Assert.Contains("Button Login", Game.Screen);
		// Escape, or a press outside the panel, closes it; a press at 900,600 lies inside and
		// keeps it open.
		Game.Do("click Login", "key escape");
		Assert.DoesNotContain("userPanelFrame", Game.Screen);
		Game.Do("click Login", "mouse 900 600", "press");
		Assert.Contains("userPanelFrame", Game.Screen);
		Game.Do("mouse 100 100", "press");
		Assert.DoesNotContain("userPanelFrame", Game.Screen);

		// Nothing listens on a fresh free port, so login reports a network issue.
		GlobalControl.AjustServerIp("127.0.0.1:" + Game.FreePort());
		Enter("Login", "anna", "secret");
		Assert.Contains("Label Network issue", Game.Do("wait 0.6"));
	}

	[Fact]
	public void SecondLevelUnlocksWhenTheLevelOneRecordReachesTheGoal()
	{
		using Server server = new Server();
		Game.Start(server.port);
		Register("lena");
		// A level 1 record of 60 leaves the second level disabled; playing to 70 raises the record
		// and unlocks it.
		SetRecord("lena", 1, 60, 80);
		Enter("Login", "lena", "secret");
		Game.Do("wait 2", "click New Game");
		Assert.Contains("Button First level", Game.Screen);
		Assert.Contains("Button Second level (disabled)", Game.Screen);

		Game.Do("click First level");
		Game.Play(1, 7);
		Game.Do("key escape", "click Quit", "click New Game");
		Game.Do("click Second level");
		Assert.StartsWith("== Level2Scene ==", Game.Screen);
		Assert.Equal(2, GlobalControl.globalLevelId);
	}

	[Fact]
	public void LeaderboardShowsBothLevelsAndMarksTheUsersRow()
	{
		using Server server = new Server();
		Game.Start(server.port);
		foreach (string name in new[] { "carl", "dora" })
			Register(name);
		SetRecord("carl", 1, 90, 70);
		// Both score 90 on level 1; dora's shorter time, 60.5 s shown as 01:00, ranks her first,
		// and carl's row follows the userRankFrame that marks him. On level 2 carl is alone and
		// the second row shows -.
		SetRecord("dora", 1, 90, 60.5f);
		SetRecord("carl", 2, 40, 100);
		Enter("Login", "carl", "secret");
		Game.Do("wait 2", "click Leaderboard", "wait 0.1");

		Assert.Contains("Label LEVEL 1: Leaderboard", Game.Screen);
		Assert.Matches(@"#\d+ Label 1\n#\d+ Label dora\n#\d+ Label 90\n#\d+ Label 01:00\n#\d+ Box userRankFrame\n#\d+ Label 2\n#\d+ Label carl", Game.Screen);
		Assert.Contains("Button Prev (disabled)", Game.Screen);
		Game.Do("click Next", "wait 0.1");
		Assert.Contains("Label LEVEL 2: Leaderboard", Game.Screen);
		Assert.Matches(@"Box userRankFrame\n#\d+ Label 1\n#\d+ Label carl\n#\d+ Label 40\n#\d+ Label 01:40\n#\d+ Label 2\n#\d+ Label -", Game.Screen);
		Game.Do("click Prev");
		Assert.Contains("Label LEVEL 1: Leaderboard", Game.Screen);

		Game.Do("click Ok");
		// With no server, the leaderboard shows the connection message instead.
		GlobalControl.AjustServerIp("127.0.0.1:" + Game.FreePort());
		Game.Do("click Leaderboard");
		Assert.Contains("Label Unable to connect to the database. /  Try again later.", Game.Screen);
	}

	[Fact]
	public void ResultsShowTheOldRecordAndKeepTheNewOneOnTheServer()
	{
		using Server server = new Server();
		Game.Start(server.port);
		Register("eric");
		SetRecord("eric", 1, 50, 100);
		Enter("Login", "eric", "secret");
		Game.Do("wait 2", "click New Game", "click First level", "key escape");
		Assert.Contains("Label Logged", Game.Screen);
		Assert.Contains("Label eric", Game.Screen);

		Game.Do("click Continue");
		string results = Game.Play(1, 7);
		// The old record, 50 in 100 s shown as 01:40, is displayed; 70 beats it, is labelled New
		// Record and is saved.
		Assert.Contains("Label eric's old personal Record: / Score: 50 \t Time: 01:40", results);
		Assert.Contains("Label New Record: / Score: 70", results);
		Assert.StartsWith("70|", Get(GlobalControl.getUserResultsURL + "?user_id=" + Id("eric") + "&level_id=1"));

		Game.Do("click Try again");
		results = Game.Play(1, 3);
		// 30 is lower, so it is labelled New Result and the server still keeps 70.
		Assert.Contains("Label eric's old personal Record: / Score: 70", results);
		Assert.Contains("Label New Result: / Score: 30", results);
		Assert.StartsWith("70|", Get(GlobalControl.getUserResultsURL + "?user_id=" + Id("eric") + "&level_id=1"));
	}
}
