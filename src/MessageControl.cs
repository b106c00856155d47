/*
 * Draws a speech-bubble message that fades in and out. OnGUI draws the bubble on every pass at
 * alpha guiAlpha, which starts at 0, so the bubble is invisible until ShowMessage fades it in.
 * Callers choose the text and bubble size with SetMessage, then call ShowMessage, and later
 * HideMessage. Both start a half-second GUIFade coroutine.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MessageControl : MonoBehaviour
{
    public Texture2D bubbleBigFrame;
    public Texture2D bubbleMediumFrame;
    public Texture2D bubbleSmallFrame;
    public GUISkin messageSkin;

    public int bubbleSize;

    public string message;

    /// <summary>
    /// Starts at 0, so the bubble is fully transparent until a fade raises it.
    /// </summary>
    private float guiAlpha;

    private bool isActive;

    /// <summary>
    /// False while a fade coroutine is running.
    /// </summary>
    private bool available = true;

    // ------------------------------------ End of Public and Private Variables ------------------------------------

    // ------------------------------------ Begin of GUI Functions ------------------------------------

    public virtual void OnGUI()
    {
        Color color = GUI.color;
        color.a = guiAlpha;
        GUI.color = color;
        GUI.skin = messageSkin;
        BeginBox();
        GUILayout.Label(message);
        EndBox();
    }

    // ------------------------------------ End of GUI Functions ------------------------------------

    // ------------------------------------ Begin of GUI Fade Functions ------------------------------------

    public virtual IEnumerator GUIFade(float start, float end, float length)
    {
        available = false;
        // i grows by deltaTime/length each frame; with length 0.5 at 60 fps the step is about
        // 0.033, so a fade takes about 30 frames.
        for(float i = 0; i <= 1; i += Time.deltaTime * (1/length)) {
            guiAlpha = Mathf.Lerp(start,end,i);
            yield return null;
        }
        // The loop can stop with i just short of 1, so alpha is set exactly to the end value.
        guiAlpha = end;
        available = true;
    }

    // ------------------------------------ End of GUI Fade Functions ------------------------------------

    // ------------------------------------ Begin of Display Functions ------------------------------------

    public virtual void BeginBox()
    {
        // Size 1 is big, 2 is medium and any other value is small; each bubble sits 360 px from
        // the right edge, and on a 900 px screen the tops are at 360, 400 and 450.
        switch (bubbleSize)
        {
        //Big
            case 1:
                GUILayout.BeginArea(new Rect(Screen.width - 360, Screen.height / 2.5f, bubbleBigFrame.width, bubbleBigFrame.height), bubbleBigFrame);
                break;
        //Medium
            case 2:
                GUILayout.BeginArea(new Rect(Screen.width - 360, Screen.height / 2.25f, bubbleMediumFrame.width, bubbleMediumFrame.height), bubbleMediumFrame);
                break;
        //Small
            default:
                GUILayout.BeginArea(new Rect(Screen.width - 360, Screen.height / 2, bubbleMediumFrame.width, bubbleSmallFrame.height), bubbleSmallFrame);
                break;
        }
    }

    public virtual void EndBox()
    {
        GUILayout.EndArea();
    }

    // ------------------------------------ End of Display Functions ------------------------------------

    // ------------------------------------ Begin of Message Functions ------------------------------------

    public virtual void SetMessage(string text, int size)
    {
        message = text;
        bubbleSize = size;
    }

    public virtual void ShowMessage()
    {
        isActive = true;
        StartCoroutine(GUIFade(0, 1, 0.5f));
    }

    public virtual void HideMessage()
    {
        // The guard keeps a bubble that was never shown from running a fade-out.
        if (isActive)
        {
            isActive = false;
            StartCoroutine(GUIFade(1, 0, 0.5f));
        }
    }

    // ------------------------------------ End of Message Functions ------------------------------------
    public virtual void Main() { }
}
