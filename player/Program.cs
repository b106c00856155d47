/*
 * Sets up the game's three scenes for the engine and starts it on the main menu, with the console
 * as the player's keyboard and screen. Register maps each scene name to a builder, and the engine
 * calls that builder on every load, so each visit gets new objects and assets, and a level rereads
 * its texts. Both builders put the GUI behaviours on a single object and fill in the fields that
 * the scripts read. The engine sends Awake only after a builder returns, so these fields are set
 * before any script runs. A level also links the camera, the guide and the eight clickable parts
 * back to its controller object.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>The start: registers the scenes with the engine and runs it from the main menu.</summary>
public static class Program
{
	public static void Main()
	{
		// Register has to run first. Run loads the main menu at once, and the engine looks each
		// scene up by name in what Register filled, so a name that was never registered fails with
		// a missing key.
		Scenes.Register();
		Engine.Run("MainMenuScene", Console.In, Console.Out);
	}
}

/// <summary>
/// Builds the three scenes as the editor saved them: the objects, their components and the fields
/// that the scripts read. Art is a blank placeholder: textures of one size named after their field,
/// silent clips of one second.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Order counts here: Level puts entries 0 to 3 in the upper row and entries 4 to 7 in the
	/// lower row, and each name also becomes the part's tag.
	/// </summary>
	static readonly string[] level1Parts = { "Monitor", "Keyboard", "Mouse", "Speakers", "Tower", "Printer", "Webcam", "Microphone" };
	static readonly string[] level2Parts = { "Motherboard", "CPU", "RAM", "GraphicsCard", "PowerSupply", "HardDrive", "CPUFan", "OpticalDrive" };

	public static void Register()
	{
		Engine.RegisterScene("MainMenuScene", MainMenu);
		// The lambdas keep the id and the part list, so every reload of a level builds it afresh
		// from the same arrays.
		Engine.RegisterScene("Level1Scene", () => Level(1, level1Parts));
		Engine.RegisterScene("Level2Scene", () => Level(2, level2Parts));
	}

	/// <summary>
	/// The name is what the GUI prints for a box or a drawn texture, so the screen shows which
	/// field each image fills.
	/// </summary>
	static Texture2D Art(string name) { return new Texture2D(400, 300) { name = name }; }
	static GUISkin Skin(string name) { return new GUISkin { name = name }; }
	static AudioClip Clip(string name) { return new AudioClip { name = name, length = 1 }; }
	/// <summary>
	/// For example, Clips("audioWaitingTime", 3) gives clips named audioWaitingTime0,
	/// audioWaitingTime1 and audioWaitingTime2.
	/// </summary>
	static AudioClip[] Clips(string name, int count) { return Enumerable.Range(0, count).Select(i => Clip(name + i)).ToArray(); }

	static TextAsset Text(string name)
	{
		// The text is read from a Texts folder beside the program on each scene load.
		// File.ReadAllText throws if the file is missing, and the scene build stops there.
		return new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Texts", name + ".txt"))) { name = name };
	}

	/// <summary>
	/// The menu and both levels get the same options panel, with six star frames named starFrames0
	/// to starFrames5.
	/// </summary>
	static void AddOptions(GameObject gameObject)
	{
		OptionsControl options = gameObject.AddComponent<OptionsControl>();
		options.audioClick = Clip("audioClick");
		options.optionsSkin = Skin("optionsSkin");
		options.optionsFrame = Art("optionsFrame");
		options.starFrames = Enumerable.Range(0, 6).Select(i => Art("starFrames" + i)).ToArray();
	}

	static void MainMenu()
	{
		// The engine calls OnGUI in component order, so the menu's controls are numbered for the
		// player in this order: MenuManager, LeaderboardControl, OptionsControl, UserControl.
		GameObject menu = new GameObject("MainMenu");
		menu.AddComponent<AudioSource>();
		MenuManager manager = menu.AddComponent<MenuManager>();
		manager.audioClick = Clip("audioClick");
		manager.menuSkin = Skin("menuSkin");
		manager.darkTexture = Art("darkTexture");
		manager.divider = Art("divider");
		LeaderboardControl leaderboard = menu.AddComponent<LeaderboardControl>();
		leaderboard.audioClick = Clip("audioClick");
		leaderboard.unableToConnectFrame = Art("unableToConnectFrame");
		leaderboard.leaderboardSkin = Skin("leaderboardSkin");
		leaderboard.leaderboardFrame = Art("leaderboardFrame");
		leaderboard.userRankFrame = Art("userRankFrame");
		AddOptions(menu);
		UserControl user = menu.AddComponent<UserControl>();
		user.audioClick = Clip("audioClick");
		user.userPanelSkin = Skin("userPanelSkin");
		user.userPanelFrame = Art("userPanelFrame");
		user.messageStyle = new GUIStyle();
		user.divider = Art("divider");
	}

	/// <summary>
	/// The camera flies to pointB facing +x, where its orbit at 1.5 units meets the computer; the
	/// parts stand in two rows on the computer's face towards the camera.
	/// </summary>
	static void Level(int levelId, string[] parts)
	{
		// The controller carries the game manager and every GUI behaviour of the level; the guide
		// and each part get it as gameController.
		GameObject controller = new GameObject("GameController");
		controller.AddComponent<AudioSource>();
		GameManager game = controller.AddComponent<GameManager>();
		HudControl hud = controller.AddComponent<HudControl>();
		hud.hudTexture = Art("hudTexture");
		hud.hudSkin = Skin("hudSkin");
		hud.emptyBar = Art("emptyBar");
		hud.fullBar = Art("fullBar");
		InformationControl information = controller.AddComponent<InformationControl>();
		information.audioClick = Clip("audioClick");
		information.infoImageStyle = new GUIStyle();
		information.infoSkin = Skin("infoSkin");
		information.infoFrame = Art("infoFrame");
		information.divider = Art("divider");
		information.darkTexture = Art("darkTexture");
		PauseControl pause = controller.AddComponent<PauseControl>();
		pause.menuSkin = Skin("menuSkin");
		pause.darkTexture = Art("darkTexture");
		pause.userPanelSkin = Skin("userPanelSkin");
		pause.divider = Art("divider");
		ResultsControl results = controller.AddComponent<ResultsControl>();
		results.audioClick = Clip("audioClick");
		results.resultsSkin = Skin("resultsSkin");
		results.resultsFrame = Art("resultsFrame");
		AddOptions(controller);

		GameObject computer = new GameObject("Computer");
		// The computer has only a Transform, so rays pass through it and the screen does not list
		// it; it only anchors the camera target and the parts.
		computer.transform.position = new Vector3(-7.1f, 1.7f, 3.9f);

		GameObject camera = new GameObject("MainCamera") { tag = "MainCamera" };
		camera.AddComponent<Camera>();
		camera.AddComponent<CameraControl>().target = computer.transform;
		// The camera starts 6.9 units from the computer along x, at the same z of 3.9 and 0.8
		// higher.
		camera.transform.position = new Vector3(-14f, 2.5f, 3.9f);
		camera.transform.eulerAngles = new Vector3(0, 90, 0);

		GameObject guide = new GameObject("Guide");
		guide.AddComponent<Animator>();
		guide.AddComponent<AudioSource>();
		AnimationControl animation = guide.AddComponent<AnimationControl>();
		animation.gameController = controller;
		animation.audioIntroduction = Clips("audioIntroduction", 7);
		// totalQuestions is read straight after AddComponent, so the count is whatever a new
		// GameManager holds before its Awake or Start runs.
		animation.audioQuestionList = Clips("audioQuestionList", game.totalQuestions);
		animation.audioQuestionType = Clips("audioQuestionType", 3);
		animation.audioCorrectAnswer = Clips("audioCorrectAnswer", 10);
		animation.audioIncorrectAnswer = Clips("audioIncorrectAnswer", 10);
		animation.audioWaitingTime = Clips("audioWaitingTime", 3);
		animation.audioEnding = Clips("audioEnding", 6);
		animation.textIntroduction = Text("Introduction");
		animation.textCorrectAnswer = Text("CorrectAnswer");
		animation.textIncorrectAnswer = Text("IncorrectAnswer");
		animation.textEnding = Text("Ending");
		MessageControl message = guide.AddComponent<MessageControl>();
		message.bubbleBigFrame = Art("bubbleBigFrame");
		message.bubbleMediumFrame = Art("bubbleMediumFrame");
		message.bubbleSmallFrame = Art("bubbleSmallFrame");
		message.messageSkin = Skin("messageSkin");
		guide.AddComponent<AjustPositionControl>();

		game.cameraController = camera;
		game.modelController = guide;
		game.audioClock = Clip("audioClock");
		// levelId picks the questions file, so level 1 reads Texts/Level1Questions.txt.
		game.textFile = Text("Level" + levelId + "Questions");

		for (int i = 0; i < parts.Length; i++)
		{
			GameObject part = new GameObject(parts[i]) { tag = parts[i] };
			// Rows sit 0.2 above and below the computer, and columns step 0.3 along z from +0.45.
			// Part 0 lands at (-7.1, 1.9, 4.35), part 3 at (-7.1, 1.9, 3.45) and part 5 at (-7.1,
			// 1.5, 4.05). All parts share the computer's x, so they lie in one plane facing the
			// camera.
			part.transform.position = computer.transform.position + new Vector3(0, i < 4 ? 0.2f : -0.2f, 0.45f - 0.3f * (i % 4));
			// A radius of 0.1, against 0.3 between columns and 0.4 between rows, keeps the spheres
			// of neighbouring parts from overlapping.
			part.AddComponent<SphereCollider>().radius = 0.1f;
			// With a collider and a renderer together, the engine's screen lists the object as a
			// part and reports the colour of its first material, here grey 0.3.
			part.AddComponent<Renderer>().materials = new[] { new Material { name = parts[i], color = new Color(0.3f, 0.3f, 0.3f) } };
			part.AddComponent<FeedbackControl>().gameController = controller;
		}
	}
}
