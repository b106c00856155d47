using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the game as the player does: its scenes, its commands and the screen they print.</summary>
static class Game
{
	public static string Screen;

	/// <summary>A fresh game on the main menu, as a guest, pointed at port (a free one with no server by default).</summary>
	public static string Start(int port = 0)
	{
		GlobalControl.globalLevelId = 0;
		GlobalControl.globalUserId = -1;
		GlobalControl.globalUsername = string.Empty;
		GlobalControl.AjustServerIp("127.0.0.1:" + (port == 0 ? FreePort() : port));
		Scenes.Register();
		return Screen = Engine.Start("MainMenuScene");
	}

	public static string Do(params string[] commands)
	{
		foreach (string command in commands)
			Screen = Engine.Execute(command);
		return Screen;
	}

	public static int FreePort()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}

	/// <summary>The number of the first visible control of that kind whose text starts so.</summary>
	public static string Control(string kind, string text = "")
	{
		return Regex.Match(Screen, @"^(#\d+) " + kind + " " + Regex.Escape(text), RegexOptions.Multiline).Groups[1].Value;
	}

	public static T Find<T>(string objectName) where T : Component
	{
		return Engine.Objects.First(o => o.name == objectName).GetComponent<T>();
	}

	public static string[] Lines(string textAsset)
	{
		return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Texts", textAsset + ".txt")).Split('\n');
	}

	public static string[] Parts()
	{
		return Regex.Matches(Screen, @"^part (\w+)", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToArray();
	}

	/// <summary>The part's colour as the screen prints it.</summary>
	public static string Colour(string part)
	{
		return Regex.Match(Screen, "^part " + part + @" .* colour (.*)$", RegexOptions.Multiline).Groups[1].Value;
	}

	/// <summary>Runs the game until the question is asked and its answer clock runs.</summary>
	public static void WaitForQuestion()
	{
		GameManager manager = Find<GameManager>("GameController");
		for (int i = 0; i < 100 && !manager.answerActive; i++)
			Do("wait 0.25");
	}

	/// <summary>Waits for the question to be asked, then clicks every answer part, or one wrong part.</summary>
	public static void Answer(int level, bool right)
	{
		WaitForQuestion();
		string question = Regex.Match(Screen, @"^#\d+ Box bubble\w+\n#\d+ Label (.*)$", RegexOptions.Multiline).Groups[1].Value;
		string line = Lines("Level" + level + "Questions").Single(l => l.Split('|', '&')[1] == question);
		string[] tags = line.Split('&')[1].Split('#');
		if (!right)
			tags = new[] { Parts().First(p => !tags.Contains(p)) };
		if (line.StartsWith("1|"))
			tags = tags.Take(1).ToArray();
		foreach (string tag in tags)
			Do("point " + tag, "press");
	}

	/// <summary>Plays a level from its info page with Quick Start, right answers first; gives the results screen.</summary>
	public static string Play(int level, int rightAnswers)
	{
		Do("click Quick Start");
		for (int question = 0; question < 10; question++)
			Answer(level, question < rightAnswers);
		return Do("wait 12");
	}
}

/// <summary>The game server stand-in, started in-process on a free port.</summary>
public sealed class Server : IDisposable
{
	public readonly int port = Game.FreePort();
	readonly GameServer server;

	public Server() { server = new GameServer(port); }

	public void Dispose() { server.Stop(); }
}
