/*
 * Drives a talking quiz host: each coroutine plays a voice clip on the attached AudioSource, shows
 * the matching subtitle through MessageControl, toggles Animator booleans, and waits for the
 * clip's length before ending the talk. Start must run first, because it fills the subtitle arrays
 * from the text assets and caches the level id and the level's question count. The clip and
 * subtitle arrays are paired by index. Most sequences finish by setting GameManager.currentState
 * to LevelState.initiated. The answer coroutines call NextQuestion first and set that state only
 * if it is not already ended.
 */
using UnityEngine;
using System.Collections;


[System.Serializable]
public class AnimationControl : MonoBehaviour
{
	public GameObject gameController;
	public AudioClip[] audioIntroduction;
	public AudioClip[] audioQuestionList;
	public AudioClip[] audioQuestionType;
	public AudioClip[] audioCorrectAnswer;
	public AudioClip[] audioIncorrectAnswer;
	public AudioClip[] audioWaitingTime;
	public AudioClip[] audioEnding;
	public TextAsset textIntroduction;
	public TextAsset textCorrectAnswer;
	public TextAsset textIncorrectAnswer;
	public TextAsset textEnding;
	
	/// <summary>
	/// These sizes cap how many lines each text asset may hold. More lines make ProcessTextFile
	/// throw IndexOutOfRangeException, and fewer leave null entries at the end.
	/// </summary>
	private string[] introductionList = new string[7];
	private string[] correctAnswerList = new string[10];
	private string[] incorrectAnswerList = new string[10];
	private string[] endingList = new string[6];
	
	private MessageControl messageController;
	
	/// <summary>
	/// Holds GameManager.levelQuestions. AskQuestion compares the current question position against
	/// it to pick the last-question and middle-question clips.
	/// </summary>
	private int lastQuestionNum;
	private int currentLevelId;
	
	internal Animator animator;
	
	internal int layers;
		
	public virtual void  Start ()
	{
		animator = (Animator)GetComponent(typeof(Animator));
		layers = animator.layerCount;
		
		if (layers >= 2)
		{
			// Layer 0 keeps its weight, and every higher layer is set to full weight so its
			// animations play on top of the base layer.
			for (int i = 1; i < layers; i++)
			{
				animator.SetLayerWeight(i, 1);
			}
		}
		
		currentLevelId = GlobalControl.globalLevelId;
		
		ProcessTextFile(textIntroduction, introductionList);
		ProcessTextFile(textCorrectAnswer, correctAnswerList);
		ProcessTextFile(textIncorrectAnswer, incorrectAnswerList);
		ProcessTextFile(textEnding, endingList);
		
		messageController = (MessageControl)GetComponent(typeof(MessageControl));

		// The GameManager cast is dereferenced directly, so a gameController without that
		// component fails here with a NullReferenceException.
		lastQuestionNum = ((GameManager)gameController.GetComponent(typeof(GameManager))).levelQuestions;
	}
	
	public virtual void  ProcessTextFile ( TextAsset textFile ,   string[] strArray  )
	{
		// Carriage returns of a CRLF file and a trailing newline are dropped before the split.
		string[] stringSplit = textFile.text.Replace("\r", "").TrimEnd("\n"[0]).Split("\n"[0]);
		
		// The caller's array is filled in place from index 0. For example, text "a\r\nb\r\n"
		// becomes "a\nb" and then writes "a" and "b" into slots 0 and 1.
		int i = 0;
		
		foreach (string line in stringSplit)
		{
			strArray[i] = line;
			i++;
		}
	}

	public virtual IEnumerator PlayOneShot ( string paramName  )
	{
		animator.SetBool(paramName, true);
		
		// The parameter stays true for exactly one frame, which lets a transition conditioned on
		// it fire once before it resets.
		yield return null;
		
		animator.SetBool(paramName, false);
	}

	public virtual void  StartTalking ( string message ,   int size  )
	{
		// An empty message skips the subtitle but still starts the talk animation. The
		// question-type and waiting clips rely on this to speak without text.
		if (!string.IsNullOrEmpty (message))
		{
			messageController.SetMessage(message, size);
			messageController.ShowMessage();
		}

		animator.SetBool("Talk", true);
	}
	
	public virtual void  EndTalking ( bool hideMessage  )
	{
		animator.SetBool("Talk", false);
		
		if (hideMessage)
			messageController.HideMessage();
	}
	
	public virtual IEnumerator Introduction ()
	{
		bool tutorial = ((GameManager)gameController.GetComponent(typeof(GameManager))).tutorialActive;

		StartCoroutine(((AjustPositionControl)GetComponent(typeof(AjustPositionControl))).AjustPosition());
		StartCoroutine(PlayOneShot("Spin"));
		// Gives the spin started above 1.6 seconds to finish before any speech begins.
		yield return new WaitForSeconds (1.6f);

		if (tutorial)
		{
			//PLAY GENERAL INTRODUCTION AUDIO
			audio.clip = audioIntroduction[0];
			audio.Play();
			StartTalking(introductionList[0], 0);
			StartCoroutine(PlayOneShot("Wave"));
			yield return new WaitForSeconds (audio.clip.length);
			EndTalking(true);
			
			//PLAY ANIMATION INTRODUCTION AUDIO
			if (currentLevelId == 1)
			{
				audio.clip = audioIntroduction[1];
				audio.Play();
				StartTalking(introductionList[1], 2);
			}
			else
			{
				audio.clip = audioIntroduction[6];
				audio.Play();
				StartTalking(introductionList[6], 2);
			}
			
			// Ends half a second before the clip finishes, so the Point gesture starts over the
			// tail of the speech.
			yield return new WaitForSeconds (audio.clip.length - 0.5f);
			EndTalking(true);
			
			StartCoroutine(PlayOneShot("Point"));
			yield return new WaitForSeconds (2);
			
			//PLAY LEVEL INTRODUCTION AUDIO
			audio.clip = audioIntroduction[2];
			audio.Play();
			StartTalking(introductionList[2], 2);
			yield return new WaitForSeconds (audio.clip.length);
			EndTalking(true);
			
			yield return new WaitForSeconds (1);   
			
			//PLAY HUD INTRODUCTION AUDIO
			((HudControl)gameController.GetComponent(typeof(HudControl))).ShowHUD();
			audio.clip = audioIntroduction[3];
			audio.Play();
			StartTalking(introductionList[3], 0);
			yield return new WaitForSeconds (audio.clip.length);
			EndTalking(true);

			//PLAY QUESTION TYPE INTRODUCTION AUDIO		     
			audio.clip = audioIntroduction[4];
			audio.Play();
			StartTalking(introductionList[4], 1);
			yield return new WaitForSeconds (audio.clip.length);
			EndTalking(true);
		}
		else
		{
			((HudControl)gameController.GetComponent(typeof(HudControl))).ShowHUD();
		}

		//PLAY TASK INTRODUCTION AUDIO
		audio.clip = audioIntroduction[5];
		audio.Play();
		StartTalking(introductionList[5], 0);
		yield return new WaitForSeconds (audio.clip.length);
		EndTalking(true);
		yield return new WaitForSeconds (0.5f);
		
		((GameManager)gameController.GetComponent(typeof(GameManager))).currentState = LevelState.initiated;
	}
	
	public virtual IEnumerator  AskQuestion ( int question  )
	{
		yield return new WaitForSeconds (0.5f);
		
		string questionText = ((GameManager)gameController.GetComponent(typeof(GameManager))).questionList[question];
		
		// Here questionCount is the position within the level, while question indexes the clip and
		// text lists. With lastQuestionNum 5, position 0 plays type clip 0, position 4 plays clip
		// 1, and position 2 (5/2) plays clip 2. With lastQuestionNum 3, position 1 matches 3/2,
		// but no clip plays because 3 is not greater than 3. Earlier branches win, so with a
		// single question, position 0 plays clip 0.
		int questionType = ((GameManager)gameController.GetComponent(typeof(GameManager))).questionCount;
		
		// Question Type clips
		if (questionType == 0)
		{
			audio.clip = audioQuestionType[0];
			audio.Play();
			StartTalking(string.Empty, 1);
			yield return new WaitForSeconds (audio.clip.length);
			EndTalking(true);
		}
		else if (questionType == (lastQuestionNum - 1))
		{
			audio.clip = audioQuestionType[1];
			audio.Play();
			StartTalking(string.Empty, 1);
			yield return new WaitForSeconds (audio.clip.length);
			EndTalking(true);
		}
		else if (questionType == (lastQuestionNum / 2))
		{
			if (lastQuestionNum > 3)
			{
				audio.clip = audioQuestionType[2];
				audio.Play();
				StartTalking(string.Empty, 1);
				yield return new WaitForSeconds (audio.clip.length);
				EndTalking(true);
			}
		}
		
		yield return new WaitForSeconds (0.5f);
		
		//Question Text clip
		audio.clip = audioQuestionList[question];
		audio.Play();
		StartTalking(questionText, 2);
		yield return new WaitForSeconds (audio.clip.length);
		// The question text stays visible while the player answers. Only the talking animation
		// stops.
		EndTalking(false);
		yield return new WaitForSeconds (0.5f);
		
		((GameManager)gameController.GetComponent(typeof(GameManager))).currentState = LevelState.initiated;
	}
	
	public virtual IEnumerator  Ending ()
	{
		yield return new WaitForSeconds (0.5f);
		
		audio.clip = audioEnding[0];
		audio.Play();
		StartTalking(endingList[0], 0);
		yield return new WaitForSeconds (audio.clip.length - 0.5f);
		EndTalking(true);
		
		StartCoroutine(PlayOneShot("Point"));
		yield return new WaitForSeconds (2);
		
		//PLAY THE DIFFERENT CLIPS BASED ON WHETHER IT HAS BEATEN THE RECORD
		if (((ResultsControl)gameController.GetComponent(typeof(ResultsControl))).getResults)
		{
			if (((ResultsControl)gameController.GetComponent(typeof(ResultsControl))).updateResults)
			{
				StartCoroutine (PlayOneShot("Cheer"));
				audio.clip = audioEnding[1];
				audio.Play();
				StartTalking(endingList[1], 0);
			}
			else
			{
				StartCoroutine (PlayOneShot("Sad"));
				audio.clip = audioEnding[2];
				audio.Play();
				StartTalking(endingList[2], 0);
			}
			
			yield return new WaitForSeconds (audio.clip.length);
			EndTalking(true);
			
			yield return new WaitForSeconds (0.5f);
		}
		
		// Level 2 always ends with entry 5, whatever goalComplete says.
		if (currentLevelId == 2)
		{
			audio.clip = audioEnding[5];
			audio.Play();
			StartTalking(endingList[5], 0);
		}
		else if (((GameManager)gameController.GetComponent(typeof(GameManager))).goalComplete)
		{
			audio.clip = audioEnding[3];
			audio.Play();
			StartTalking(endingList[3], 0);
		}
		else
		{
			audio.clip = audioEnding[4];
			audio.Play();
			StartTalking(endingList[4], 0);
		}
		
		yield return new WaitForSeconds (audio.clip.length);
		EndTalking(true);
	}

	public virtual IEnumerator  Waiting ()
	{
		
		// Random.Range with int arguments excludes the upper bound, giving 0 to Length-1. An empty
		// array makes the indexing throw.
		int randomSentence = Random.Range(0, audioWaitingTime.Length);
		audio.clip = audioWaitingTime[randomSentence];
		audio.Play();
		StartTalking(string.Empty, 0);
		yield return new WaitForSeconds (audio.clip.length);
		EndTalking(false);
	}
	
	public virtual IEnumerator  CorrectAnswer ()
	{
		StartCoroutine (PlayOneShot("Cheer"));
		// The same random index selects the subtitle, so more than 10 clips can index past
		// correctAnswerList.
		int randomSentence = Random.Range(0, audioCorrectAnswer.Length);
		audio.clip = audioCorrectAnswer[randomSentence];
		audio.Play();
		StartTalking(correctAnswerList[randomSentence], 0);
		yield return new WaitForSeconds (audio.clip.length);
		EndTalking(true);

		
		((GameManager)gameController.GetComponent(typeof(GameManager))).NextQuestion();
		
		// NextQuestion may set the state to ended. This check keeps that state from being
		// overwritten with initiated.
		if (((GameManager)gameController.GetComponent(typeof(GameManager))).currentState != LevelState.ended)
			((GameManager)gameController.GetComponent(typeof(GameManager))).currentState = LevelState.initiated;	
	}
	
	public virtual IEnumerator  IncorrectAnswer ()
	{
		StartCoroutine(PlayOneShot("Sad"));
		// As in CorrectAnswer, the clip index also picks the subtitle from the 10-slot
		// incorrectAnswerList.
		int randomSentence = Random.Range(0, audioIncorrectAnswer.Length);
		audio.clip = audioIncorrectAnswer[randomSentence];
		audio.Play();
		StartTalking(incorrectAnswerList[randomSentence], 0);

		yield return new WaitForSeconds (audio.clip.length);
		EndTalking(true);

		((GameManager)gameController.GetComponent(typeof(GameManager))).NextQuestion();

		if (((GameManager)gameController.GetComponent(typeof(GameManager))).currentState != LevelState.ended)
			((GameManager)gameController.GetComponent(typeof(GameManager))).currentState = LevelState.initiated;	
	}
}
