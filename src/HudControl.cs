/*
 * Draws the level HUD from this object's GameManager: score, answer time, a progress bar and a
 * percentage. Everything is tinted by guiAlpha, which starts at 0, so the HUD stays invisible
 * until ShowHUD fades it in over three seconds. HideHUD fades it out over one second.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class HudControl : MonoBehaviour
{
	
	public Texture2D hudTexture;
	public GUISkin hudSkin;
	public Texture2D emptyBar;
	public Texture2D fullBar;
	private float guiAlpha;
		
	public void OnGUI()
	{
		Color guiColor = GUI.color;
		guiColor.a = guiAlpha;
		GUI.color = guiColor;
		GUI.depth = 1;
		GUI.skin = hudSkin;

		// A transparent background tint keeps box styles from drawing behind the textures.
		GUI.backgroundColor = new Color(1f, 1f, 1f, 0f);
		
		//HUD Window
		GUI.BeginGroup(new Rect(0, 0, 472, 91));
		GUI.Box(new Rect(0, 0, 472, 91), hudTexture);
		
		//Progress Bar
		GUI.Box(new Rect(170, 46, 240, 35), emptyBar);
		// The group width clips the full bar; at progress 0.3 the group is 72 px wide, so only
		// that part of fullBar shows.
		GUI.BeginGroup(new Rect(170, 46, 240 * ((GameManager)gameObject.GetComponent(typeof(GameManager))).progress, 35));
		GUI.Box(new Rect(0, 0, 240, 35), fullBar);
		GUI.EndGroup();

		GUI.EndGroup();
		
		//Score
		GUI.Label(new Rect(10, 40, 70, 48), "" + ((GameManager)gameObject.GetComponent(typeof(GameManager))).score);
		
		//Time
		GUI.Label(new Rect(89, 40, 70, 48), GlobalControl.GetTime(((GameManager)gameObject.GetComponent(typeof(GameManager))).time));
		
		//Percentage
		GUI.Label(new Rect(410, 40, 50, 48), "" + Mathf.Round(((GameManager)gameObject.GetComponent(typeof(GameManager))).progress * 100) + "%");
	}

	public IEnumerator GUIFade(float start, float end, float length)
	{
		// i advances by deltaTime/length, so the fade takes about length seconds. end is assigned
		// afterwards because i can stop short of 1.
		for(float i = 0.0f; i <= 1; i += Time.deltaTime * (1/length)) 
		{
			guiAlpha = Mathf.Lerp(start, end, i);
			yield return null;
		}
		guiAlpha = end;
	}

	public void ShowHUD()
	{
		StartCoroutine(GUIFade(0, 1, 3));
	}

	public void HideHUD()
	{
		StartCoroutine(GUIFade(1, 0, 1));
	}
}
