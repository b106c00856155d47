using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class UserControl : MonoBehaviour
{
	public AudioClip audioClick;
	
	// GUI images
	public GUISkin userPanelSkin;
	public Texture2D userPanelFrame;
	public GUIStyle messageStyle;
	public Texture2D divider;
	
	// User states
	public bool avaliable = true;
	/// <summary>
	/// Login and Register share these fields, and ResetInputData clears them whenever either panel
	/// is opened.
	/// </summary>
	private string inputUsername = string.Empty;
	private string inputPassword = string.Empty;
	private String message = string.Empty;
	private userPanel currentPanel = userPanel.None;
	
	public void Update()
	{
		// Don't draw anything, if user canceld the operation
		if(Input.GetKeyDown("escape") && avaliable)
		{
			// This is ignored while avaliable is false, so a request in progress keeps its panel
			// and message visible.
			currentPanel = userPanel.None;
		}
		
		// Login operation is triggered, either by pressing the confim button or hiting the -enter-. Same for the registration
		if (Input.GetKeyDown("return") && avaliable) 
		{
			// The None panel has no case, so Enter does nothing until a form is open.
			switch(currentPanel)
			{
				case userPanel.Login:
					audio.PlayOneShot(audioClick, 0.5f);
					StartCoroutine(HandleLogin(inputUsername, inputPassword));
					break;
				case userPanel.Register:
					audio.PlayOneShot(audioClick, 0.5f);
					StartCoroutine(HandleRegister(inputUsername, inputPassword));
					break;
				
			}
		}
	}
	public void OnGUI()
	{// This method is being called, while this Object is active
		// Scripts with a lower GUI.depth draw over this one.
		GUI.depth = 500; // User panel will be always depicted, unless the player has been redirected to a new level
		GUI.skin = userPanelSkin;
		
		// Begin the PANEL
		BeginBox (userPanelFrame.width, userPanelFrame.height); // Frame for the user panel
		
			// -1 is the logged-out id. UserLogout restores it, and HandleLogin replaces it on
			// success.
			if(GlobalControl.globalUserId == -1)
			{// Visitor is not yet registered or logged in
				// GUI.enabled stays false for every control drawn after this until it is changed
				// again.
				if(!avaliable)
				{GUI.enabled = false;} // Don't allow entry, while something is loading
				
				switch(currentPanel)
				{
				case userPanel.None:
					if (GUI.Button(new Rect(20,5,45,40),"Login"))
					{
						audio.PlayOneShot(audioClick, 0.5f);
						ResetInputData();
						currentPanel = userPanel.Login;
					}
					GUILayout.Box(divider); // Dottet divider
					if (GUI.Button(new Rect(userPanelFrame.width - 120, 5,70,40),"Register"))
					{
						audio.PlayOneShot(audioClick, 0.5f);
						ResetInputData();
						currentPanel = userPanel.Register;
					}
					break;
				case userPanel.Login:
					DisplayLogin();
					break;
				case userPanel.Register:
					DisplayRegister();
					break;
				}
			}
			else
			{// User is already registered and logged in
				// Username and operations
				if (GUI.Button(new Rect(7,5,70,40),"Logout"))
				{
					audio.PlayOneShot(audioClick, 0.5f);
					((MenuManager)GetComponent(typeof(MenuManager))).currentPage = Page.Main; // Just ensures, that user won't get outside the menu
					StartCoroutine(UserLogout());
				}
				GUILayout.Box(divider); // Dottet divider
				// This is the skin's shared Label style, so the size is put back to 25, which the
				// other labels expect.
				GUIStyle block = GUI.skin.GetStyle("Label");
				
				// Prints username
				block.fontSize = 30;
				GUI.Label(new Rect(userPanelFrame.width - 120,5,150,40),GlobalControl.globalUsername);
				block.fontSize = 25;
			}
			
		EndBox(); // End the PANEL
		
		// User cancels the login/register operation by clicking somewhere outside the panel area.
		if(currentPanel != userPanel.None && Event.current.type == EventType.MouseDown && avaliable)
		{
			// This is read after EndBox so the position is in screen coordinates rather than
			// relative to the area. The bounds repeat BeginBox's rect: with a 1024 px screen and a
			// 300 px frame, clicks left of 694 or right of 994 close the panel.
			var mousePosition = Event.current.mousePosition;
		    if (mousePosition.x < Screen.width - userPanelFrame.width - 30 ||
		        mousePosition.x > Screen.width -30 ||
		        mousePosition.y < 30 ||
		        mousePosition.y > 30 + userPanelFrame.height)
		    {
		        currentPanel = userPanel.None;
		    }
		}
	}
	
	/// <summary>
	/// This also clears the message, so feedback from the last attempt disappears.
	/// </summary>
	public void ResetInputData()
	{ // Reset stored data in input fields, when it is called.
		message = string.Empty;
		inputUsername = string.Empty;
		inputPassword = string.Empty;
	}
	
	public void BeginBox(int width, int height)
	{ // Begins the panel area; the frame image is only drawn while the LOGIN or REGISTER panel is open,
	  // otherwise the area stays transparent.

		if(currentPanel == userPanel.None)
		{
			// The panel sits 30 px from the right and top screen edges, and the click-outside
			// check in OnGUI uses the same numbers.
			GUILayout.BeginArea (new Rect (Screen.width - userPanelFrame.width - 30, 30, width, height));
		}
		else
		{
			GUILayout.BeginArea (new Rect (Screen.width - userPanelFrame.width - 30, 30, width, height), userPanelFrame);
		}
	}
	
	public void EndBox()
	{// Closes the area begun by BeginBox
		GUILayout.EndArea ();
	}
	
	public IEnumerator UserLogout()  
	{
		// Input stays blocked for the half-second pause. scoreLevel1 is zeroed so the menu does
		// not show the previous user's score.
		avaliable = false;
		
		// Clearing both global user statistics, the variables which are associated with the leaderboard and its menu.
		GlobalControl.globalUserId = -1;
		GlobalControl.globalUsername = string.Empty;
		((MenuManager)GetComponent(typeof(MenuManager))).scoreLevel1 = 0;
		
		// Briefly wait, in order to give effect, that user has just logged out
		yield return new WaitForSeconds (0.5f);
		
		avaliable = true;
	}
	
	public void DisplayLogin()
	{
		GUIStyle block = GUI.skin.GetStyle("Label");

		block.fontSize = 30;
		GUI.Label (new Rect (20,5,70,40),"Login");
		block.fontSize = 25;
		
		// Field for entering USERNAME
		GUI.Label (new Rect (20,50,100,30),"Username:");
		// Entries are capped at 15 characters.
		inputUsername = GUI.TextField (new Rect (100,55,100,25), inputUsername, 15);
		
		// Field for entering PASSWORD, which is represented by "*"[0](char type )
		GUI.Label (new Rect (20,90,100,30),"Password:");
		inputPassword = GUI.PasswordField (new Rect (100,95,100,25), inputPassword, "*"[0], 15);
		
		// CONFIRMATION button will trigger the coroutine for the LOGIN
		if (GUI.Button(new Rect(135,130,65,40),"Confirm"))
		{
			// Removes all *whitespace* that user has entered in the input field data
			inputUsername = System.Text.RegularExpressions.Regex.Replace(inputUsername, @"( )+", string.Empty);
			// Only the space character is removed, and the four-character minimum in HandleLogin
			// applies to what is left.
			inputPassword = System.Text.RegularExpressions.Regex.Replace(inputPassword, @"( )+", string.Empty);
			
			audio.PlayOneShot(audioClick, 0.5f);
			StartCoroutine(HandleLogin(inputUsername, inputPassword));
		}	
		
		// User input message
		GUI.enabled = true;
		// This is re-enabled just for this label so the status text stays readable while the
		// controls are disabled.
		GUI.Label (new Rect (20, 142, 125, 40), message, messageStyle);
		if(!avaliable)
		{GUI.enabled = false;}
	}
	
	public void DisplayRegister()
	{
		GUIStyle block = GUI.skin.GetStyle("Label");

		block.fontSize = 30;
		GUI.Label (new Rect (20,5,70,40),"Register");
		block.fontSize = 25;
		
		// Field for entering USERNAME
		GUI.Label (new Rect (20,50,100,30),"Username:");
		inputUsername = GUI.TextField (new Rect (100,55,100,25), inputUsername, 15);
		
		// Field for entering PASSWORD, which is represented by "*"[0](char type )
		GUI.Label (new Rect (20,90,100,30),"Password:");
		inputPassword = GUI.PasswordField (new Rect (100,95,100,25), inputPassword, "*"[0], 15);

		// CONFIRMATION button will trigger the coroutine for the REGISTRATION
		if (GUI.Button(new Rect(135,130,70,40),"Confirm"))
		{
			audio.PlayOneShot(audioClick, 0.5f);
			StartCoroutine(HandleRegister(inputUsername, inputPassword));
		}		

		// User input message
		GUI.enabled = true;
		GUI.Label (new Rect (20, 142, 125, 40), message, messageStyle);
		if(!avaliable)
		{GUI.enabled = false;}
	}
	
	public IEnumerator HandleLogin(string userName, string passWord)
	{
		// Input stays blocked until the end, which every branch reaches after its message pause.
		avaliable = false;
		
		if(userName.Length >= 4)
		{
			if(passWord.Length >= 4)
			{
				
				message = "Trying to login...";
				yield return new WaitForSeconds(0.5f);
				
				//Create a URL with username and password as variables, which will be send to the server.
				string login_URL = GlobalControl.loginURL + "?username=" + WWW.EscapeURL(userName) + "&password=" + WWW.EscapeURL(passWord);
				// EscapeURL keeps characters such as & or spaces in the credentials from splitting
				// the query.
				WWW loginReader = new WWW(login_URL);
				yield return loginReader;
						
				// Listen for response from server
				if(loginReader.error != null)
				{
					message = "Network issue";
					yield return new WaitForSeconds(1);
				}
				else if(loginReader.text == "error")
				{
					message = "Wrong data";
					yield return new WaitForSeconds(1);
				}
				else
				{
					message = "Logged in";
					yield return new WaitForSeconds(1);
						
					// Store data globaly
					string[] tempUserData = loginReader.text.Split( "|"[0] ); // [0] is used to tell Split function to serve a char type
					// Any reply other than error is read as id|name, so "12|player" gives id 12
					// and name player.
					GlobalControl.globalUserId = int.Parse(tempUserData[0]);
					GlobalControl.globalUsername = tempUserData[1];		
					
					// Close UserControl's GUI
					currentPanel = userPanel.None;
				}
			}
			else
			{
				message = "Pass is too short";
				yield return new WaitForSeconds(1);
			}
		}
		else
		{
			message = "Name is too short";
			yield return new WaitForSeconds(1);
		}
		
		ResetInputData();
		avaliable = true;
		
		// This runs on every outcome, so after a failed login the id passed is still -1.
		StartCoroutine(((MenuManager)GetComponent(typeof(MenuManager))).HandleGetUserResults(GlobalControl.globalUserId, 1));
	}
	
	public IEnumerator HandleRegister(string userName, string passWord)
	{
		avaliable = false;
		
		if(userName.Length >= 4)
		{
			if(passWord.Length >= 4)
			{
					message = "Trying to register...";
					yield return new WaitForSeconds(0.5f);
		
					//Create a URL with username and password as variables, which will be send to the server.
					string register_URL = GlobalControl.registerURL + "?username=" + WWW.EscapeURL(userName) + "&password=" + WWW.EscapeURL(passWord);
					WWW registerReader = new WWW(register_URL);
					yield return registerReader;
					
					// Listen for response from server
					if(registerReader.error != null)
					{
						message = "Network issue";
						yield return new WaitForSeconds(1);
					}
					else if(registerReader.text == "registered")
					{
						message = "Registered";
						yield return new WaitForSeconds(1);
						
						// Automatically, try to login, after registration
						yield return StartCoroutine(HandleLogin(inputUsername, inputPassword));
		
						// The nested HandleLogin used the uncleared input fields and already set
						// avaliable back to true, so input is accepted during this wait.
						yield return new WaitForSeconds(1);
						
						currentPanel = userPanel.None;
					}
					else
					{
						message = "Did not register";
						yield return new WaitForSeconds(1);
					}
			}
			else
			{
				message = "Pass is too short";
				yield return new WaitForSeconds(1);
			}
		}
		else
		{
			message = "Name is too short";
			yield return new WaitForSeconds(1);
		}
		
		// After an automatic login this clears fields that HandleLogin already cleared.
		ResetInputData();
		avaliable = true;
	}
}
