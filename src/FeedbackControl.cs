/*
 * Brightens this object's materials while the pointer hovers during an active answer with no pause
 * page open, and keeps them bright after a click. It records GameManager's questionCount on every
 * mouse event. When that count moves on, Update clears the selection and restores the original
 * colors.
 */
using UnityEngine;

[System.Serializable]
public class FeedbackControl : MonoBehaviour
{
	
	public GameObject gameController;
	private int questionNumber;
	private Color[] initialColors;
	private bool selected;
	
	public void Start()
	{
		// Colors are captured once, before any highlight, so RemoveHighlight always has the
		// originals to restore.
		initialColors = new Color[gameObject.renderer.materials.Length];
		for (int i = 0; i < gameObject.renderer.materials.Length; i++)
		{
			initialColors[i] = gameObject.renderer.materials[i].color;
		}
	}
	
	public void Update()
	{
		if (questionNumber != ((GameManager)gameController.GetComponent(typeof(GameManager))).questionCount)		
		{
			selected = false;
			RemoveHighlight();
		}
	}
	
	public void OnMouseDown()
	{
		if (((GameManager)gameController.GetComponent(typeof(GameManager))).answerActive &&
			((PauseControl)gameController.GetComponent(typeof(PauseControl))).currentPage == Page.None)
		{
			UpdateQuestion();
			selected = true;
		}
	}
	
	public void OnMouseOver()
	{
		if (((GameManager)gameController.GetComponent(typeof(GameManager))).answerActive &&
			((PauseControl)gameController.GetComponent(typeof(PauseControl))).currentPage == Page.None)
		{
			UpdateQuestion();
			if (!selected)
				AddHighlight();
		}
	}
	
	public void OnMouseExit()
	{
		// There is no pause check here, so leaving the object removes the hover highlight even
		// while paused.
		if (((GameManager)gameController.GetComponent(typeof(GameManager))).answerActive)
		{
			UpdateQuestion();
			if (!selected)
				RemoveHighlight();
		}
	}
	
	public void UpdateQuestion()
	{
		questionNumber = ((GameManager)gameController.GetComponent(typeof(GameManager))).questionCount;
	}
	
	public void AddHighlight()
	{
		for (int i = 0; i < initialColors.Length; i++)
		{
			// Adds one to every channel, so (0.2, 0.3, 0.4) becomes (1.2, 1.3, 1.4).
			float R = initialColors[i].r + 1;
			float G = initialColors[i].g + 1;
			float B = initialColors[i].b + 1;
			gameObject.renderer.materials[i].color = new Color(R, G, B);
		}
	}
	
	public void RemoveHighlight()
	{
		for (int i = 0; i < initialColors.Length; i++)
		{
			gameObject.renderer.materials[i].color = initialColors[i];
		}
	}
}
