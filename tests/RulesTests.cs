/*
 * Checks the quiz rules without running a scene: time formatting and server URLs on GlobalControl,
 * question and speech file parsing, answer checks on a GameManager set up by hand, and the
 * camera's minimum-distance curve.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules that the quiz rests on, outside a scene.</summary>
public class RulesTests
{
	[Theory]
	[InlineData(125.7f, "02:05")]
	[InlineData(6000f, "100:00")]
	public void GetTimeFormatsMinutesAndSeconds(float seconds, string shown)
	{
		// 125.7 s shows as 02:05, so seconds are cut rather than rounded; 6000 s shows 100
		// minutes, so minutes are not limited to two digits.
		Assert.Equal(shown, GlobalControl.GetTime(seconds));
	}

	[Fact]
	public void AjustServerIpRebuildsAllFiveUrls()
	{
		GlobalControl.AjustServerIp("10.1.2.3:81");

		Assert.Equal("10.1.2.3:81", GlobalControl.globalServerIp);
		Assert.Equal("http://10.1.2.3:81/login.php", GlobalControl.loginURL);
		Assert.Equal("http://10.1.2.3:81/register.php", GlobalControl.registerURL);
		Assert.Equal("http://10.1.2.3:81/setResults.php", GlobalControl.setResultsURL);
		Assert.Equal("http://10.1.2.3:81/getUserResults.php", GlobalControl.getUserResultsURL);
		Assert.Equal("http://10.1.2.3:81/getRanking.php", GlobalControl.getRankingURL);
	}

	[Fact]
	public void ProcessTextFileReadsTypesQuestionsAndAnswersAndGenerateOrderShufflesAll()
	{
		GameManager manager = new GameObject("GameController").AddComponent<GameManager>();
		// The level 1 file holds 25 questions, each line a type, a bar, the question, an ampersand
		// and answer tags joined by #; GenerateOrder runs after loading, and its order must be a
		// permutation of 0 to 24.
		manager.textFile = new TextAsset(string.Join("\n", Game.Lines("Level1Questions")));

		manager.ProcessTextFile();
		manager.GenerateOrder();

		Assert.Equal(1, manager.questionTypeList[0]);
		Assert.Equal("Which part shows you the pictures and the text of the computer?", manager.questionList[0]);
		Assert.Equal(new object[] { "Monitor" }, manager.answerList[0].Cast<object>());
		Assert.Equal(2, manager.questionTypeList[24]);
		Assert.Equal(new object[] { "Monitor", "Speakers" }, manager.answerList[24].Cast<object>());
		Assert.Equal(Enumerable.Range(0, 25), manager.randomOrder.OrderBy(i => i));
	}

	[Fact]
	public void TextFilesSavedWithCrLfAndATrailingNewLineReadAsTheirLinesAndOnlyLoadedQuestionsAreShuffled()
	{
		GameManager manager = new GameObject("GameController").AddComponent<GameManager>();
		// Carriage returns are dropped and the trailing newline adds no entry; only the first
		// three order slots, one per loaded question, must hold 0 to 2.
		manager.textFile = new TextAsset("1|One?&Monitor\r\n2|Two?&Keyboard#Mouse\r\n1|Three?&Tower\r\n");
		AnimationControl guide = new GameObject("Guide").AddComponent<AnimationControl>();
		string[] speech = new string[2];

		manager.ProcessTextFile();
		manager.GenerateOrder();
		guide.ProcessTextFile(new TextAsset("Hello!\r\nBye!\r\n"), speech);

		Assert.Equal(new object[] { "Keyboard", "Mouse" }, manager.answerList[1].Cast<object>());
		Assert.Equal(new[] { 0, 1, 2 }, manager.randomOrder.Take(3).OrderBy(i => i));
		Assert.Equal(new[] { "Hello!", "Bye!" }, speech);
	}

	[Fact]
	public void CheckTagMatchesTheAskedQuestionAndCheckRepeatThePartsPicked()
	{
		Game.Start();
		GameManager manager = new GameObject("GameController").AddComponent<GameManager>();
		manager.textFile = new TextAsset("1|One?&Monitor\n2|Two?&Keyboard#Mouse");
		manager.ProcessTextFile();
		// With no GenerateOrder call, setting slot 1 to 1 and the count to 1 makes Two? the
		// question asked.
		manager.randomOrder[1] = 1;
		manager.questionCount = 1;
		new GameObject("MainCamera").AddComponent<Camera>();
		GameObject part = new GameObject("Keyboard") { tag = "Keyboard" };
		part.AddComponent<SphereCollider>();
		part.transform.position = new Vector3(0, 0, 19);
		// A keyboard collider at depth 19 under the mouse is what CheckAnswerT2 picks; afterwards
		// the keyboard counts as repeated but the mouse does not.
		Input.mousePosition = new Vector3(640, 360, 0);

		Assert.True(manager.CheckTag("Mouse"));
		Assert.False(manager.CheckTag("Monitor"));
		Assert.False(manager.CheckRepeat("Keyboard"));
		manager.CheckAnswerT2();
		Assert.True(manager.CheckRepeat("Keyboard"));
		Assert.False(manager.CheckRepeat("Mouse"));

		// At depth 21 nothing is hit, so CheckCollider gives null.
		part.transform.position = new Vector3(0, 0, 21);
		Assert.Null(manager.CheckCollider());
	}

	[Theory]
	[InlineData(240f, 1.05f)]
	[InlineData(245f, 0.85f)]
	[InlineData(165f, 1.05f)]
	[InlineData(200f, 1.25f)]
	public void CalculateMinDistanceRampsAtTheBandEdges(float angle, float minDistance)
	{
		// The band runs from 155 to 235 degrees: 200 gives 1.25, 165 (10 inside the lower edge)
		// and 240 (5 past the upper edge) both give 1.05, and 245 gives 0.85.
		Assert.Equal(minDistance, new CameraControl().CalculateMinDistance(235f, 155f, angle), 3);
	}
}
