/*
 * Draws an immediate-mode debug overlay on each OnGUI pass: an FPS readout, the loaded scene name
 * and a water on/off toggle. It also offers level reload, previous and next, buttons that add
 * resources, save and load, and a time-scale slider with a reset. All sizes scale with the GUI
 * camera's orthographic size, and nothing is drawn when Awake found no object tagged "GuiCamera".
 * Update averages per-frame rates over a window of real time and stores the result that OnGUI
 * shows.
 */
using UnityEngine;

public class DebugMenu : MonoBehaviour
{
	private Camera m_Camera;
	private GameObject m_Waves;
	
	void Awake()
	{
		// Both lookups run once, so a camera or waves object created later is never picked up; a
		// missing waves object just leaves out the water toggle.
		var mainCamObj = GameObject.FindWithTag("GuiCamera");
		if (mainCamObj != null) {
			m_Camera = mainCamObj.GetComponent<Camera>();
		}
		
		var waterWaves = FindObjectOfType<WaterWaves>();
		if (waterWaves != null) {
			m_Waves = waterWaves.gameObject;
		}
	}
	
	void Start() {
		// The first FPS value appears after one full window; until then _fps stays 0 and is drawn
		// red.
		_fpsTimeLeft = _fpsUpdateInterval;
	}
	
	void OnGUI() {
		if (m_Camera == null) {
			return;
		}
		
		// Example: a screen height of 768 and an orthographic size of 384 give scale 1, so buttons
		// are 70 by 40 pixels and fonts are size 17.
		float scale = (Screen.height * 0.5f)/m_Camera.orthographicSize; // this is overly cautious because, really, the size basically never changes. ideally, you would listen for the change, but that is too error prone for a toy.
		
		float buttonWidth = 70.0f * scale;
		float buttonHeight = 40.0f * scale;
		float top = 70.0f * scale;
		float space = 5.0f * scale;
		GUIStyle myButtonStyle = new GUIStyle(GUI.skin.button);
		myButtonStyle.fontSize = (int) (17 * scale);
		
		GUIStyle myFPSStyle = new GUIStyle(GUI.skin.textField);
		myFPSStyle.alignment = TextAnchor.MiddleCenter;
		//Set the size and style of the font
		myFPSStyle.fontSize = (int) (17 * scale);
		myFPSStyle.fontStyle = FontStyle.Bold;
		// Colour bands: below 10 is red, 10 up to 30 is yellow, and 30 and above is green.
		if(_fps < 10) {
			myFPSStyle.normal.textColor = Color.red;
		} else if(_fps < 30) {
			myFPSStyle.normal.textColor = Color.yellow;
		} else {
			myFPSStyle.normal.textColor = Color.green;
		}			
		
		GUI.Label(new Rect(scale * 85f, scale * 45f, scale * 150f, scale * 30f), "FPS: " + _fps.ToString("0.00"), myFPSStyle);

		GUI.Label(new Rect(Screen.width - buttonWidth * 2.2f, top, buttonWidth, buttonHeight), Application.loadedLevelName, myButtonStyle);
		
		var res = ResourceManager.Instance;
		
		if (m_Waves != null) {
			// The toggle reflects the object's current active state, and SetActive is called only
			// when the user changes it.
			bool waterOn = GUI.Toggle(new Rect(0.0f, top, buttonWidth, buttonHeight), m_Waves.activeSelf, "water", myButtonStyle);
			if (m_Waves.activeSelf != waterOn) {
				m_Waves.SetActive(waterOn);
			}
		}
		
		// Right-edge buttons stack downward; each step adds the button height plus one space, or
		// two spaces between groups.
		if (GUI.Button(new Rect(Screen.width - buttonWidth, top, buttonWidth, buttonHeight), "Reload\nLevel", myButtonStyle)) {
			LoadingMenu.LoadLevel(LevelManager.Instance.LevelID);
		}
		
		top += buttonHeight + space*2;
		
		if (GUI.Button(new Rect(Screen.width - buttonWidth, top, buttonWidth, buttonHeight), "Prev\nLevel", myButtonStyle)) {
			LoadingMenu.LoadLevel(LevelManager.Instance.CurrentLevel.Prev);
		}
		
		top += buttonHeight + space;
		
		if (GUI.Button(new Rect(Screen.width - buttonWidth, top, buttonWidth, buttonHeight), "Next\nLevel", myButtonStyle)) {
			LoadingMenu.LoadLevel(LevelManager.Instance.CurrentLevel.Next);
		}		
		
		top += buttonHeight + space*2;		

		if (GUI.Button(new Rect(Screen.width - buttonWidth, top, buttonWidth, buttonHeight), "Add\nTools", myButtonStyle)) {
			// Each single Add button passes five counts to AddResources, with 5 in one slot and 0
			// elsewhere; "All Res" puts 5 in all five.
			res.AddResources(new int[] { 5, 0, 0, 0, 0 }, null);
		}
		
		top += buttonHeight + space;
		
		if (GUI.Button(new Rect(Screen.width - buttonWidth, top, buttonWidth, buttonHeight), "Add\nSeed", myButtonStyle)) {
			res.AddResources(new int[] { 0, 5, 0, 0, 0 }, null);
		}
		
		top += buttonHeight + space;
		
		if (GUI.Button(new Rect(Screen.width - buttonWidth, top, buttonWidth, buttonHeight), "Add\nWood", myButtonStyle)) {
			res.AddResources(new int[] { 0, 0, 5, 0, 0 }, null);
		}
		
		top += buttonHeight + space;
		
		if (GUI.Button(new Rect(Screen.width - buttonWidth, top, buttonWidth, buttonHeight), "Add\nRock", myButtonStyle)) {
			res.AddResources(new int[] { 0, 0, 0, 5, 0 }, null);
		}
		
		top += buttonHeight + space;
		
		if (GUI.Button(new Rect(Screen.width - buttonWidth, top, buttonWidth, buttonHeight), "Add\nCash", myButtonStyle)) {
			res.AddResources(new int[] { 0, 0, 0, 0, 5 }, null);
		}
		
		top += buttonHeight + space*2;
		
		if (GUI.Button(new Rect(Screen.width - buttonWidth, top, buttonWidth, buttonHeight), "Add\nAll Res", myButtonStyle)) {
			res.AddResources(new int[] { 5, 5, 5, 5, 5 }, null);
		}
		
		top += buttonHeight + space*2;	
		
		if (GUI.Button(new Rect(Screen.width - buttonWidth, top, buttonWidth, buttonHeight), "Save", myButtonStyle)) {
			GameStateManager.Instance.Save();
		}
		
		top += buttonHeight + space;
		
		if (GUI.Button(new Rect(Screen.width - buttonWidth, top, buttonWidth, buttonHeight), "Load", myButtonStyle)) {
			GameStateManager.Instance.Load();
		}
		
		top += buttonHeight + space + 3;

		// The time-scale panel ignores the stacked position and starts at 77% of the screen
		// height.
		top = Screen.height * 0.77f;
		GUI.Box(new Rect(Screen.width - buttonWidth * 2.5f, top, buttonWidth * 2.5f, buttonHeight + buttonHeight / 2 + buttonHeight * 0.75f), "Timescale: " + Time.timeScale.ToString("0.00"));
		
		top += buttonHeight;
		
		// The slider writes Time.timeScale on every GUI pass, limited to 0 to 10; Reset sets it
		// back to 1.
		Time.timeScale = GUI.HorizontalSlider(new Rect(Screen.width - buttonWidth * 2.5f, top, buttonWidth * 2.5f, buttonHeight / 2), Time.timeScale, 0.0f, 10.0f);
		
		top += buttonHeight / 2;
		
		if (GUI.Button(new Rect(Screen.width - buttonWidth, top, buttonWidth, buttonHeight * 0.75f), "Reset", myButtonStyle)) {
			Time.timeScale = 1;
		}
		
		top += buttonHeight * 0.75f + space + 3;
	}
	
	
	private float _fpsAccum = 0;
	private int _fpsDrawn = 0;
	private float _fpsTimeLeft;
	private float _fps;
	/// <summary>
	/// Length, in real seconds, of each averaging window.
	/// </summary>
	public float _fpsUpdateInterval = 0.5f;
	
	void Update()
	{
		// Dividing by timeScale turns scaled frame time back into real time, so the interval and
		// FPS are measured in real seconds whatever the slider says. At timeScale 0 these
		// divisions are not finite, so such frames are not measured.
		if (Time.timeScale == 0f)
			return;
		_fpsTimeLeft -= Time.deltaTime/Time.timeScale;
		// Each frame adds its own rate. Example: at timeScale 1 and deltaTime 0.02, each frame
		// adds 50 and removes 0.02 s, so after 25 frames the window ends and _fps = 1250 / 25 =
		// 50.
		_fpsAccum += Time.timeScale/Time.deltaTime;
		
		++_fpsDrawn;
		if(_fpsTimeLeft <= 0) {
                // The accumulator, frame count and timer then restart for the next window; any
                // overshoot below zero is dropped.
                _fps = _fpsAccum/_fpsDrawn;
			_fpsTimeLeft = _fpsUpdateInterval;
			_fpsAccum = 0;
			_fpsDrawn = 0;
		}
	}
}
