/*
 * Runs a quiz level as a state machine stepped in Update. Awake parses the text asset into
 * parallel type, question and answer arrays and shuffles an index order. Setting the state to
 * introduction starts the camera and model animations, then parks the machine in transition until
 * another component changes it. In the initiated state, a click is raycast to a tag and checked
 * against the current question's answers. Type 1 needs one correct tag; type 2 needs every answer
 * tag, each clicked once.
 */
using UnityEngine;

[System.Serializable]
public class GameManager : MonoBehaviour
{

	public GameObject cameraController;
	public GameObject modelController;
	public AudioClip audioClock;
	public TextAsset textFile;
	public int totalQuestions;
	public int[] questionTypeList;
	public string[] questionList;
	/// <summary>
	/// Accepted tag strings for each question, in file order.
	/// </summary>
	public UnityScript.Lang.Array[] answerList;
	/// <summary>
	/// Holds a shuffled permutation of question indices; randomOrder[questionCount] is the current
	/// question.
	/// </summary>
	public int[] randomOrder;	
	public int questionCount;
	public int score;	
	public float time;
	public float progress;
	public int answerScore;
	public int levelQuestions;
	public bool newQuestion;
	public bool tutorialActive;	
	public bool answerActive;
	public bool goalComplete;
	public LevelState currentState;
	/// <summary>
	/// Distinct correct tags clicked so far for the current type 2 question; it is emptied after
	/// each outcome.
	/// </summary>
	private UnityScript.Lang.Array userAnswerList;
	/// <summary>
	/// Holds the time of the last answer or idle prompt; Waiting plays again after 15 more seconds
	/// of answer time.
	/// </summary>
	private float timeControl;

	public GameManager()
	{
		totalQuestions = 25;
		// Arrays hold 25 entries, so the text file may have at most 25 non-empty lines, or parsing
		// throws IndexOutOfRangeException.
		questionTypeList = new int[totalQuestions];
		questionList = new string[totalQuestions];
		answerList = new UnityScript.Lang.Array[totalQuestions];
		randomOrder = new int[totalQuestions];
		answerScore = 10;
		levelQuestions = 10;
		newQuestion = true;
		tutorialActive = true;
		userAnswerList = new UnityScript.Lang.Array();
	}

	public void Awake()
	{
		// Resets the time scale so deltaTime-based timers and coroutines advance.
		Time.timeScale = 1;

		ProcessTextFile();
		GenerateOrder();

		currentState = LevelState.transition;
	}	
	
	public void Update()
	{
		// Time grows only while an answer is awaited, so the saved time counts answering time
		// only.
		if (answerActive)
			time += Time.deltaTime;

		if (time > timeControl + 15)
		{
			StartCoroutine(((AnimationControl)modelController.GetComponent(typeof(AnimationControl))).Waiting());			
			timeControl = time;
		}

		switch (currentState)
		{
			case LevelState.introduction:

				// Both coroutines start once, and the switch to transition stops them restarting
				// every frame.
				StartCoroutine(((CameraControl)cameraController.GetComponent(typeof(CameraControl))).InitiateMove());	
				StartCoroutine(((AnimationControl)modelController.GetComponent(typeof(AnimationControl))).Introduction());
				currentState = LevelState.transition;	
				break;
			
			case LevelState.initiated:

				if (newQuestion)
				{
					// The flag is cleared before asking, so exactly one question is asked per
					// NextQuestion call.
					newQuestion = false;

					StartCoroutine(((AnimationControl)modelController.GetComponent(typeof(AnimationControl))).AskQuestion(randomOrder[questionCount]));
					currentState = LevelState.transition;
				}
				else if (((PauseControl)GetComponent(typeof(PauseControl))).currentPage == Page.None &&
					     !((InformationControl)GetComponent(typeof(InformationControl))).displayPage)
				{					
					// Clicks count only when no pause page and no information page is shown.
					if (!answerActive)
						StartClock();

					if (Input.GetMouseButtonDown(0))
					{
						int tempQuestionType = questionTypeList[randomOrder[questionCount]];
						if (tempQuestionType == 1)
							CheckAnswerT1();
						else if (tempQuestionType == 2)
							CheckAnswerT2();
					}
				}
				break;
			
			case LevelState.ended:

				StartCoroutine(((AnimationControl)modelController.GetComponent(typeof(AnimationControl))).Ending());
				int tempUserId = GlobalControl.globalUserId;
				// An id of -1 means no user is logged in; results go to the server only otherwise,
				// but ShowResults always runs.
				if (tempUserId != -1)
				{
					StartCoroutine(((ResultsControl)GetComponent(typeof(ResultsControl))).HandleGetUserResults(tempUserId, GlobalControl.globalLevelId));
					StartCoroutine(((ResultsControl)GetComponent(typeof(ResultsControl))).HandleSetResults(tempUserId, score, time, GlobalControl.globalLevelId));
				}
				StartCoroutine(((ResultsControl)GetComponent(typeof(ResultsControl))).ShowResults());
				currentState = LevelState.transition;
				break;
			
			case LevelState.transition:

				break;
			
			default:
				
				break;
		}
	}
	
	public void IncressScore()
	{
		score += answerScore;
	}
	
	public void IncressProgress()
	{
		// The float cast avoids integer division, which would make 1/10 zero; with 10 questions
		// each answer adds 0.1.
		progress += (float)1/levelQuestions;
	}
	
	public void StartClock()
	{
		answerActive = true;
		audio.clip = audioClock;
		audio.Play();
	}
	
	public void StopClock()
	{
		answerActive = false;
		audio.Stop();
	}
	
	public void CheckAnswerT1()
	{
		string tempCollider = CheckCollider();
		// Misses and untagged colliders are ignored, and the clock keeps running.
		if (!string.IsNullOrEmpty(tempCollider) && tempCollider != "Untagged")
		{
			timeControl = time;
			StopClock();
			if (CheckTag(tempCollider))
			{
				StartCoroutine(((AnimationControl)modelController.GetComponent(typeof(AnimationControl))).CorrectAnswer());
				currentState = LevelState.transition;
				IncressScore();
			}
			else
			{
				StartCoroutine(((AnimationControl)modelController.GetComponent(typeof(AnimationControl))).IncorrectAnswer());
				currentState = LevelState.transition;
			}
			IncressProgress();
		}
	}
	
	public void CheckAnswerT2()
	{
		string tempCollider = CheckCollider();
		// A repeated tag is ignored without penalty.
		if (!string.IsNullOrEmpty(tempCollider) && tempCollider != "Untagged" && !CheckRepeat(tempCollider))
		{
			timeControl = time;	
			if (CheckTag(tempCollider))
			{
				userAnswerList.Push(tempCollider);
				// For example, three accepted tags need three distinct correct clicks; one wrong
				// click ends the question as incorrect.
				if (userAnswerList.length == answerList[randomOrder[questionCount]].length)
				{
					StopClock();			
					StartCoroutine(((AnimationControl)modelController.GetComponent(typeof(AnimationControl))).CorrectAnswer());
					currentState = LevelState.transition;			
					IncressScore();
					userAnswerList = new UnityScript.Lang.Array();
					IncressProgress();
				}
			}
			else
			{
				StopClock();		
				StartCoroutine(((AnimationControl)modelController.GetComponent(typeof(AnimationControl))).IncorrectAnswer());
				currentState = LevelState.transition;
				userAnswerList = new UnityScript.Lang.Array();
				IncressProgress();
			}
		}
	}
	
	public void NextQuestion()
	{
		questionCount++;
		// Only the first levelQuestions entries of the shuffled order are used.
		if (questionCount >= levelQuestions)
		{
			if (score >= GlobalControl.levelGoalScore)
				goalComplete = true;
			else
				goalComplete = false;
			currentState = LevelState.ended;
		}
		newQuestion = true;
	}
	
	public string CheckCollider()
	{
		Ray ray = new Ray();
		RaycastHit hit = new RaycastHit();
		string collider = null;
		// Hits farther than 20 units from the camera are not counted.
		float range = 20;

		ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		if (Physics.Raycast(ray, out hit, range))
			collider = hit.transform.tag;
		return collider;
	}
	
	/// <summary>
	/// Each line reads type|question&amp;answers, with answers separated by '#'. For example,
	/// "2|Q&amp;A#B" gives type 2, question "Q" and answers A and B.
	/// </summary>
	public void ProcessTextFile()
	{
		//Load Lines
		string[] lines = textFile.text.Replace("\r", "").Split("\n"[0]);
		
		//Process Lines
		int tempIndex = 0;
		foreach (string line in lines)
		{
			// Empty lines are skipped and not counted, so totalQuestions becomes the number of
			// non-empty lines.
			if (line != "")
			{	
				string[] lineParts = line.Split("|"[0]);
				
				// int.Parse throws if the type field is not a number.
				int tempType = int.Parse(lineParts[0]);
				questionTypeList[tempIndex] = tempType;
				
				string[] questionParts = lineParts[1].Split("&"[0]);
				
				string tempQuestion = questionParts[0];
				questionList[tempIndex] = tempQuestion;
				
				string[] answers = questionParts[1].Split("#"[0]);
				answerList[tempIndex] = new UnityScript.Lang.Array(answers);
				tempIndex++;
			}
		}
		totalQuestions = tempIndex;
	}
	
	public void GenerateOrder()
	{
		for (int count = 0; count < totalQuestions; count++)
		{
			randomOrder[count] = count;
		}
		ShuffleArray();
	}
	
	/// <summary>
	/// This is the Fisher–Yates shuffle: Random.Range with int arguments excludes the upper bound,
	/// so each slot swaps with itself or a later one.
	/// </summary>
	public void ShuffleArray()
	{
		int randomIndex = 0;
		int temp = 0;
		for (int count = 0; count < totalQuestions; count++)
		{
	        randomIndex = Random.Range(count, totalQuestions);
	        temp = randomOrder[count];
	        randomOrder[count] = randomOrder[randomIndex];
	        randomOrder[randomIndex] = temp;
	    }
	}
	
	public bool CheckTag(string userAnswer)
	{
		// The comparison is exact and case-sensitive against the object's tag.
		foreach (string word in answerList[randomOrder[questionCount]])
		{
			if (word == userAnswer)
			{
				return true;
			}
		}
		
		return false;
	}
	
	public bool CheckRepeat(string userAnswer)
	{
		foreach (string word in userAnswerList)
		{
			if (word == userAnswer)
			{
				return true;
			}
		}
		
		return false;
	}
}
