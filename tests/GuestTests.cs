/*
 * Plays the game as a guest, pointed at a port with no server, through the Game helper. Each test
 * calls Game.Start to reset the shared GlobalControl state and open the main menu. It then sends
 * player commands such as click, type, key, wait, axis, point and mouse, and checks the printed
 * screen along with the state of named scene objects. Because that state is static and shared,
 * these tests depend on the assembly-wide setting that runs tests one at a time.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>What a guest does from the player.</summary>
public class GuestTests
{
	[Fact]
	public void MainMenuShowsTitleAndButtonsAndQuitEndsTheProgram()
	{
		Game.Start();
		StringWriter output = new StringWriter();
		Engine.Run("MainMenuScene", new StringReader("click Quit\nlook\n"), output);

		// The output is cut at each line starting with "== " and the empty text before the first
		// heading is dropped; exactly two screens must remain, and the first must be the main
		// menu.
		string[] screens = Regex.Split(output.ToString(), "(?m)^== ").Skip(1).ToArray();
		Assert.Equal(2, screens.Length);
		foreach (string text in new[] { "Label VIRTUAL PC", "Button New Game", "Button Leaderboard", "Button Options", "Button Quit" })
			Assert.Contains(text, screens[0]);
	}

	[Fact]
	public void GuestNewGameStartsLevelOne()
	{
		Game.Start();
		Game.Do("click New Game");

		Assert.StartsWith("== Level1Scene ==", Game.Screen);
		Assert.Contains("Label LEVEL 1: Instructions", Game.Screen);
		Assert.Equal(1, GlobalControl.globalLevelId);
	}

	[Fact]
	public void OptionsSetVolumeQualityAndServerIp()
	{
		Game.Start();
		Game.Do("click Options");
		// Control gives the #number of the first slider on screen; setting it to 0.5 must show as
		// 50%.
		Game.Do("type " + Game.Control("Slider") + " 0.5");
		Assert.Contains("Label Volume: 50%", Game.Screen);

		Game.Do("click Graphics");
		int quality = QualitySettings.GetQualityLevel();
		// Levels below 5 step up and the rest step down, so the index stays in range: at quality 2
		// Increase is pressed and names[3] is expected, at 5 Decrease is pressed and names[4] is
		// expected; the star frame shown must match the new level.
		string button = quality < 5 ? "Increase" : "Decrease";
		Game.Do("click " + button);
		Assert.Contains("Label Actual: " + QualitySettings.names[quality + (quality < 5 ? 1 : -1)], Game.Screen);
		Assert.Contains("Box starFrames" + QualitySettings.GetQualityLevel(), Game.Screen);

		Game.Do("click System");
		Assert.Contains("Label Unity player version: ", Game.Screen);
		Game.Do("type " + Game.Control("TextField") + " 127.0.0.1:809012", "click Ok");
		Assert.Equal("http://127.0.0.1:80901/login.php", GlobalControl.loginURL);
		Assert.DoesNotContain("optionsFrame", Game.Screen);
	}

	[Fact]
	public void InfoPageStartsTheLevelAndReopensWithHAndTheToggle()
	{
		Game.Start();
		// Pressing h on the info page leaves it open, with Tutorial Start still offered.
		Game.Do("click New Game", "key h");
		Assert.Contains("Button Tutorial Start", Game.Screen);

		Game.Do("click Quick Start");
		Assert.DoesNotContain("Instructions", Game.Screen);
		Assert.Equal(LevelState.transition, Game.Find<GameManager>("GameController").currentState);
		Assert.False(Game.Find<GameManager>("GameController").tutorialActive);

		// Once the level runs, h opens the instructions with a Resume button and a second h closes
		// them; the toggle reopens them and Resume closes them again.
		Game.Do("wait 3", "key h");
		Assert.Contains("Button Resume", Game.Screen);
		Game.Do("key h");
		Assert.DoesNotContain("Instructions", Game.Screen);
		Game.Do("click " + Game.Control("Toggle"));
		Assert.Contains("Label LEVEL 1: Instructions", Game.Screen);
		Game.Do("click Resume");
		Assert.DoesNotContain("Instructions", Game.Screen);
	}

	[Fact]
	public void TutorialIntroductionFliesTheCameraSpinsTheGuideAndSpeaksEachLine()
	{
		Game.Start();
		Game.Do("click New Game", "click Tutorial Start");
		Transform guide = Game.Find<Transform>("Guide");
		// Tutorial Start sets the guide's Spin flag and hides the HUD until the introduction ends.
		Assert.True(Game.Find<Animator>("Guide").bools["Spin"]);
		Assert.DoesNotContain("Box hudTexture", Game.Screen);

		string[] lines = Game.Lines("Introduction");
		string said = string.Empty;
		// Sixty waits of 0.25 s cover 15 s, and every screen is appended so that lines shown only
		// briefly are still caught; by then six introduction lines have been said but not the
		// seventh, the camera has reached its end point (compared as printed to two decimals), and
		// the HUD is back.
		for (int i = 0; i < 60; i++)
			said += Game.Do("wait 0.25");
		foreach (string line in lines.Take(6))
			Assert.Contains("Label " + line, said);
		Assert.DoesNotContain(lines[6], said);
		Assert.Equal(new Vector3(-8.6f, 1.7f, 3.9f).ToString(), Game.Find<Transform>("MainCamera").position.ToString());
		Assert.Equal(-0.14f, guide.position.x, 2);
		Assert.Contains("Box hudTexture", Game.Screen);
	}

	[Fact]
	public void QuizAsksTenShuffledQuestionsAndScoresPartsClicked()
	{
		Game.Start();
		Game.Do("click New Game", "click Quick Start");
		GameManager manager = Game.Find<GameManager>("GameController");

		Game.Answer(1, true);
		// The score label reads 10 after one right answer and progress reads 10% of the ten
		// questions; the part that was clicked keeps its 1.30 colour after the mouse moves away.
		Assert.Matches("(?m)^#\\d+ Label 10$", Game.Screen);
		Assert.Contains("Label 10%", Game.Screen);
		Assert.Contains(Game.Lines("CorrectAnswer"), line => Game.Screen.Contains("Label " + line));
		string clicked = Game.Parts().First(p => Game.Colour(p) == "(1.30, 1.30, 1.30)");
		Game.Do("mouse 0 0");
		Assert.Equal("(1.30, 1.30, 1.30)", Game.Colour(clicked));

		// A wrong answer leaves the score at 10 but moves progress to 20%.
		Game.Answer(1, false);
		Assert.Matches("(?m)^#\\d+ Label 10$", Game.Screen);
		Assert.Contains("Label 20%", Game.Screen);
		Assert.Contains(Game.Lines("IncorrectAnswer"), line => Game.Screen.Contains("Label " + line));
		Game.Answer(1, true);
		Game.WaitForQuestion();
		string[] parts = Game.Parts();
		// Hovering lights a part to 1.30 while the others stay at 0.30; after 16 s idle the guide
		// plays a waiting clip, and the part that was only hovered returns to 0.30 once the mouse
		// leaves.
		Game.Do("point " + parts[0]);
		Assert.Equal("(1.30, 1.30, 1.30)", Game.Colour(parts[0]));
		Assert.Equal("(0.30, 0.30, 0.30)", Game.Colour(parts[1]));
		Game.Do("wait 16", "mouse 0 0");
		Assert.StartsWith("audioWaitingTime", Game.Find<AudioSource>("Guide").clip.name);
		Assert.Equal("(0.30, 0.30, 0.30)", Game.Colour(parts[0]));

		// Seven more right answers complete ten questions: nine right at 10 points each gives 90,
		// and the level moves to its transition state.
		for (int question = 3; question < 10; question++)
			Game.Answer(1, true);
		Assert.Contains("Label 100%", Game.Screen);
		Assert.Equal(LevelState.transition, manager.currentState);
		Assert.Equal(90, manager.score);
	}

	[Fact]
	public void CameraOrbitsWithTheArrowsAndZoomsWithTheWheelWithinItsBounds()
	{
		Game.Start();
		Game.Do("click New Game", "click Quick Start", "wait 3.5");
		Transform camera = Game.Find<Transform>("MainCamera");
		Vector3 target = Game.Find<Transform>("Computer").position;
		// After 3.5 s the camera sits 1.5 from the computer; squared distances are compared to
		// three decimals.
		Assert.Equal(1.5f * 1.5f, Distance2(camera.position, target), 3);

		Game.Do("axis Horizontal 1", "wait 1", "axis Horizontal 0");
		// The expected yaw is 450 − 106.67 ≈ 343.3 degrees, compared to one decimal; the stub's
		// eulerAngles keeps angles between 0 and 360.
		Assert.Equal(360 + 90 - 50 * 0.02f * 100 * 32 / 30f, camera.eulerAngles.y, 1);
		Game.Do("axis Vertical 1", "wait 5", "axis Vertical 0");
		// Holding Vertical for 5 s lifts the camera to 0.4 above the target and no further;
		// zooming in then stops at 0.9 across and zooming out at 2, both at that height.
		Assert.Equal(target.y + 0.4f, camera.position.y, 3);
		Game.Do("axis Mouse ScrollWheel 1", "wait 5", "axis Mouse ScrollWheel 0");
		Assert.Equal(0.9f * 0.9f + 0.4f * 0.4f, Distance2(camera.position, target), 3);
		Game.Do("axis Mouse ScrollWheel -1", "wait 5", "axis Mouse ScrollWheel 0");
		Assert.Equal(2f * 2f + 0.4f * 0.4f, Distance2(camera.position, target), 3);
	}

	/// <summary>
	/// Gives the squared distance, so expected values are written as sums of squares without a
	/// root.
	/// </summary>
	static float Distance2(Vector3 a, Vector3 b)
	{
		Vector3 d = a - b;
		return d.x * d.x + d.y * d.y + d.z * d.z;
	}

	[Fact]
	public void PauseStopsTimeAndOffersContinueRestartOptionsAndQuit()
	{
		Game.Start();
		Game.Do("click New Game", "click Quick Start", "wait 2", "key escape");
		Assert.Contains("Label GAME PAUSED", Game.Screen);
		Assert.Contains("Label Not logged in", Game.Screen);
		// Paused time must freeze the camera, so its position printed after 2 s must be unchanged.
		Vector3 camera = Game.Find<Transform>("MainCamera").position;
		Game.Do("wait 2");
		Assert.Equal(camera.ToString(), Game.Find<Transform>("MainCamera").position.ToString());

		Game.Do("click Options");
		Assert.Contains("Box optionsFrame", Game.Screen);
		// Options opened from the pause menu offer no server address.
		Assert.DoesNotContain("Server IP", Game.Do("click System"));
		Game.Do("key escape", "click Continue");
		Assert.DoesNotContain("GAME PAUSED", Game.Screen);
		// Continue restores normal time.
		Assert.Equal(1, Time.timeScale);

		Game.Do("key escape", "click Restart Level");
		Assert.StartsWith("== Level1Scene ==", Game.Screen);
		Assert.Contains("Button Quick Start", Game.Screen);
		Game.Do("key escape", "click Quit");
		Assert.StartsWith("== MainMenuScene ==", Game.Screen);
		// Quitting from the pause menu resets the level id to 0 and the time scale to 1.
		Assert.Equal(0, GlobalControl.globalLevelId);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void GuestResultsOfferNextLevelOnlyWhenTheGoalIsMet()
	{
		Game.Start();
		Game.Do("click New Game");
		string results = Game.Play(1, 7);
		Assert.Contains("Label LEVEL 1: Results", results);
		Assert.Contains("Label  / New Result: / Score: 70", results);
		Assert.Contains("Button Next level", results);
		Assert.Equal(Game.Lines("Ending")[3], Game.Find<MessageControl>("Guide").message);

		Game.Do("click Try again");
		results = Game.Play(1, 6);
		Assert.Contains("Score: 60", results);
		Assert.DoesNotContain("Next level", results);
		Game.Do("click Main menu");
		Assert.StartsWith("== MainMenuScene ==", Game.Screen);
	}

	[Fact]
	public void LevelTwoIsPlayedThroughWithItsOwnPartsAndQuestions()
	{
		Game.Start();
		Game.Do("click New Game");
		Game.Play(1, 10);
		Game.Do("click Next level");
		Assert.StartsWith("== Level2Scene ==", Game.Screen);
		Assert.Contains("part CPU [CPU]", Game.Screen);
		Assert.Contains("internal components", Game.Screen);

		string results = Game.Play(2, 8);
		Assert.Contains("Label LEVEL 2: Results", results);
		Assert.Contains("Score: 80", results);
		Assert.Contains("Button Main menu", results);
		Assert.Equal(Game.Lines("Ending")[5], Game.Find<MessageControl>("Guide").message);
	}
}
