/*
 * Handles keys and the on-screen settings panel: R regenerates the maze, Escape quits, and several
 * inputs reload the scene. Awake restores settings saved in PlayerPrefs, and the panel's sliders
 * write them back whenever they are drawn, so values survive scene reloads, including the Reset
 * button.
 */
using UnityEngine;

public class DebugInput : MonoBehaviour {
	private bool hideGUI = true;

	private void Awake() {
		BlackBoard.DebugInput = this;
		LoadSettings ();
	}

	private void Update() {
		if (Input.GetKeyDown (KeyCode.R)) { //NEW MAZE
			// The labyrinth is rebuilt from the player's current position before the player moves
			// to the new StartPos. The camera is then refit and the target placed again.
			BlackBoard.Labyrinth.CreateLabyrinth(BlackBoard.PlayerMovement.pos);
			BlackBoard.PlayerMovement.pos = BlackBoard.Labyrinth.StartPos;
			BlackBoard.ScaleCameraToFit.Fit ();
			BlackBoard.TargetScript.RandomizePos ();
		}
		if (Input.GetKeyDown (KeyCode.Escape)) {
			Application.Quit ();
		}
		// Because && binds tighter than ||, Backspace reloads at any time, while any other key
		// reloads only once the countdown finished more than two seconds ago.
		if (BlackBoard.CountDown.finished && (Time.time - BlackBoard.CountDown.FinishTime > 2) && Input.anyKeyDown || Input.GetKeyDown(KeyCode.Backspace)) {
			Application.LoadLevel (Application.loadedLevel);
		}
	}

	private void OnGUI() {
		if (Event.current.type == EventType.keyDown && Event.current.keyCode == KeyCode.T) { //NEW GAME
			Application.LoadLevel(Application.loadedLevel);
		}
		// Text scales with screen height, e.g. 1080 px gives 27, and heights below 480 px stay at
		// 12.
		GUI.skin.button.fontSize = Mathf.Max (12, (int)(Screen.height * 0.025f));
		if (GUI.Button(new Rect(Screen.width *0.35f, Screen.height *0.94f, Screen.width*0.25f, Screen.height*0.05f), hideGUI ? "settings" : "hide")) {
			hideGUI = !hideGUI;
		}
		if (!hideGUI) {
			GUI.skin.label.fontSize = GUI.skin.button.fontSize;
			// The panel stops above 94% of the screen height, so the toggle button stays visible
			// and clickable.
			GUILayout.BeginArea (new Rect (10, 10, Screen.width-20, Screen.height*0.94f-20), GUI.skin.textArea);
			ShowAndSaveSettings ("PlayerMovement.movementSpeed", ref BlackBoard.PlayerMovement.movementSpeed, 0.01f, 20f);
			ShowAndSaveSettings ("PointerInput.arrowLength", ref BlackBoard.PointerInput.arrowLength, 0.01f, 10f);
			ShowAndSaveSettings ("PointerInput.sensitivity", ref BlackBoard.PointerInput.sensitivity, 0.01f, 7f);
			ShowAndSaveSettings ("Labyrinth.width", ref BlackBoard.Labyrinth.width, 2, 21);
			ShowAndSaveSettings ("Labyrinth.height", ref BlackBoard.Labyrinth.height, 2, 21);
			if (GUILayout.Button ("Reset")) {
				Application.LoadLevel (Application.loadedLevel);
			}
			GUILayout.FlexibleSpace ();
			GUIStyle smallStyle = new GUIStyle (GUI.skin.label);
			smallStyle.fontSize = (int)(GUI.skin.label.fontSize * 0.9f);
			smallStyle.alignment = TextAnchor.MiddleCenter;
			if (GUILayout.Button ("http://studio.example/maze", smallStyle)) {
				Application.OpenURL ("http://studio.example/maze");
			}
			GUILayout.EndArea ();
		}
	}

	private void LoadSettings() {
		// The pointer's Awake may not have registered it yet.
		BlackBoard.PointerInput = FindObjectOfType<PointerInput> ();
		// The PlayerMovement and Labyrinth getters search the scene here and throw if either is
		// absent.
		LoadSetting ("PlayerMovement.movementSpeed", ref BlackBoard.PlayerMovement.movementSpeed);
		LoadSetting ("PointerInput.arrowLength", ref BlackBoard.PointerInput.arrowLength);
		LoadSetting ("PointerInput.sensitivity", ref BlackBoard.PointerInput.sensitivity);
		LoadSetting ("Labyrinth.width", ref BlackBoard.Labyrinth.width);
		LoadSetting ("Labyrinth.height", ref BlackBoard.Labyrinth.height);
	}

	private void ShowAndSaveSettings(string name, ref float value, float minValue, float maxValue) {
		GUILayout.Label (name + ": " + value.ToString ("0.00"));
		value = GUILayout.HorizontalSlider (value, minValue, maxValue);
		SaveValue (name, value);
	}

	private void ShowAndSaveSettings(string name, ref int value, int minValue, int maxValue) {
		GUILayout.Label (name + ": " + value.ToString ());
		// Slider output is rounded to a whole number, e.g. 7.6 becomes 8, and is saved on every
		// GUI event in which the panel is drawn.
		value = Mathf.RoundToInt (GUILayout.HorizontalSlider (value, minValue, maxValue));
		SaveValue (name, value);
	}

	private void SaveValue(string name, float value) {
		PlayerPrefs.SetFloat (name, value);
	}

	private void SaveValue(string name, int value) {
		PlayerPrefs.SetInt (name, value);
	}

	private void LoadSetting(string name, ref float value) {
		try {
			if (PlayerPrefs.HasKey (name)) {
				value = PlayerPrefs.GetFloat (name);
			}
		} catch {
			Debug.LogError (name + " was not initialized.");
		}
	}

	private void LoadSetting(string name, ref int value) {
		if (PlayerPrefs.HasKey (name)) {
			value = PlayerPrefs.GetInt (name);
		}
	}
}
