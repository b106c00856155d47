/*
 * Draws a three-tab options dialog (audio, graphics, system), used by the main menu and, when
 * globalLevelId is nonzero, by PauseControl. The owning component calls DisplayOptions on every
 * GUI pass; Ok sets the owner's currentPage back to Main. The server IP can be edited only in the
 * menu (globalLevelId 0); edits are kept in inputServerIp and passed to
 * GlobalControl.AjustServerIp only when Ok is pressed. Volume and quality changes take effect
 * immediately, through AudioListener and QualitySettings.
 */
using UnityEngine;

[System.Serializable]
public class OptionsControl : MonoBehaviour
{
    public AudioClip audioClick;
    public GUISkin optionsSkin;
    public Texture2D optionsFrame;

    public Texture[] starFrames;

    private int toolbarInt = 0;
    private string[] toolbarStrings = new string[]{"Audio", "Graphics", "System"};
    /// <summary>
    /// An editable copy of the server IP, loaded from GlobalControl at Start.
    /// </summary>
    private string inputServerIp;

    // ------------------------------------ End of Public and Private Variables ------------------------------------

    // ------------------------------------ Begin of GUI Functions ------------------------------------

    public virtual void Start() { inputServerIp = GlobalControl.globalServerIp; }

    public virtual void BeginBox(int width, int height, Texture2D frame)
    {
        GUILayout.BeginArea(new Rect((Screen.width-width)/2, (Screen.height-height)/2, width, height), frame);
    }

    public virtual void EndBox(int width, int height)
    {
        if (GUI.Button(new Rect(width/2 - 15, height-36, 30, 36), "Ok"))
        {
            // The click sound and IP apply happen only in the menu scene; otherwise Ok just
            // returns PauseControl to its main page.
            if (GlobalControl.globalLevelId == 0) audio.PlayOneShot(audioClick, 0.5f);
            if (GlobalControl.globalLevelId == 0)
            {
                GlobalControl.AjustServerIp(inputServerIp);
                ((MenuManager)GetComponent(typeof(MenuManager))).currentPage = Page.Main;
            }
            else ((PauseControl)GetComponent(typeof(PauseControl))).currentPage = Page.Main;
        }
        GUILayout.EndArea();
    }

    // ------------------------------------ End of GUI Functions ------------------------------------

    // ------------------------------------ Begin of Display Functions ------------------------------------

    public virtual void DisplayOptions() {
        GUI.skin = optionsSkin;
        BeginBox(optionsFrame.width, optionsFrame.height, optionsFrame);
        // The toolbar returns the selected tab index 0 to 2, and the switch below draws that tab.
        toolbarInt = GUILayout.Toolbar(toolbarInt, toolbarStrings);
        switch (toolbarInt)
        {
            case 0:
                DisplayAudioTab();
                break;
            case 1:
                DisplayGraphicsTab();
                break;
            case 2:
                DisplaySystemTab();
                break;
        }
        EndBox(optionsFrame.width, optionsFrame.height);
    }

    public virtual void DisplaySystemTab()
    {
        GUIStyle style = GUI.skin.GetStyle("Label");
        style.alignment = TextAnchor.UpperLeft;

        if (GlobalControl.globalLevelId == 0)
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label("Server IP:");
            // Input is capped at 15 characters, enough for a dotted IPv4 address such as
            // 255.255.255.255.
            inputServerIp = GUILayout.TextField(inputServerIp, 15, GUILayout.Width(100));
            GUILayout.EndHorizontal();
        }

        GUILayout.Label("System Information:");
        style.alignment = TextAnchor.UpperCenter;
        int metrics = style.fontSize;
        // The shared Label style is shrunk by 5 for the information block, then restored.
        style.fontSize = metrics-5;
        GUILayout.Label("Unity player version: " + Application.unityVersion + "\nGraphic Card: " + SystemInfo.graphicsDeviceName + " (" + SystemInfo.graphicsMemorySize + "MB), " + SystemInfo.graphicsDeviceVersion + "\nOperating System: " + SystemInfo.operatingSystem);
        style.fontSize = metrics;
    }

    public virtual void DisplayGraphicsTab() {
        GUIStyle style = GUI.skin.GetStyle("Label");
        style.alignment = TextAnchor.UpperLeft;
        GUILayout.Label("Increase or Decrease to improve or reduce game display settings:");
        style.alignment = TextAnchor.UpperCenter;

        // starFrames is indexed by quality level, so it needs one texture for each level in use.
        GUILayout.Box(starFrames[QualitySettings.GetQualityLevel()]);
        GUILayout.Label("Actual: " + QualitySettings.names[QualitySettings.GetQualityLevel()]);
        GUILayout.BeginHorizontal();
        if (QualitySettings.GetQualityLevel() > 0)
        {
            if(GUILayout.Button("Decrease"))
            {
                if (GlobalControl.globalLevelId == 0) audio.PlayOneShot(audioClick, 0.5f);
                QualitySettings.DecreaseLevel();
            }
        }
        else
        {
            GUI.enabled = false;
            GUILayout.Button("Decrease");
            GUI.enabled = true;
        }
        // Increase is enabled only below level 5, and Decrease only above 0.
        if (QualitySettings.GetQualityLevel() < 5)
        {
            if(GUILayout.Button("Increase"))
            {
                if (GlobalControl.globalLevelId == 0) audio.PlayOneShot(audioClick, 0.5f);
                QualitySettings.IncreaseLevel();
            }
        }
        else
        {
            GUI.enabled = false;
            GUILayout.Button("Increase");
            GUI.enabled = true;
        }
        GUILayout.EndHorizontal();
    }

    public virtual void DisplayAudioTab() {
        GUIStyle style = GUI.skin.GetStyle("Label");
        style.alignment = TextAnchor.UpperLeft;
        GUILayout.Label("Use the horizontal slider to ajust the intensity of sound in game:");
        style.alignment = TextAnchor.UpperCenter;
        // The label shows volume as a rounded percentage, e.g. 0.456 gives "46%".
        GUILayout.Label("Volume: "+Mathf.Round(AudioListener.volume*100)+"%");
        AudioListener.volume = GUILayout.HorizontalSlider (AudioListener.volume, 0.0f, 1.0f);
    }
    // ------------------------------------ End of Display Functions ------------------------------------
    public virtual void Main() { }
}
