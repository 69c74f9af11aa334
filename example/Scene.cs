// The host's part that the Unity editor and player would do: the game's one level, the commands that feed
// the engine stand-in's input, and the screen as text. The art is blank: objects with no mesh.
using System;
using System.Text;
using UnityEngine;

public static class Scene {
	/// <summary>
	/// Builds the level's objects with their inspector values, in an order that lets each Awake and
	/// Start find what it reads.
	/// </summary>
	public static void Build() {
		var camera = new GameObject ("Main Camera");
		camera.AddComponent<Camera> ();
		camera.AddComponent<ScaleCameraToFit> ();

		var node = new GameObject ("Node");
		node.AddComponent<LabyrinthNode> ();
		Child (node, "up", 0, 0.5f);
		Child (node, "down", 0, -0.5f);
		Child (node, "left", -0.5f, 0);
		Child (node, "right", 0.5f, 0);
		Child (node, "label", 0, 0).AddComponent<TextMesh> ();
		Engine.MakePrefab (node);
		new GameObject ("Labyrinth").AddComponent<Labyrinth> ().nodePrefab = node;

		new GameObject ("Player").AddComponent<PlayerMovement> ();
		new GameObject ("Target").AddComponent<TargetScript> ();
		// Starts on the first maze's start cell, so the pointer steers nowhere before the first drag.
		var pointer = new GameObject ("PointerInput");
		pointer.transform.position = new Vector3 (-3, -3, -5);
		// Full speed while input comes, fading to none within a second after it stops.
		pointer.AddComponent<PointerInput> ().speedFade = new AnimationCurve (new Keyframe (0.1f, 1), new Keyframe (1, 0));
		Child (pointer, "Pointer", 0, 0);

		var countDown = new GameObject ("CountDown");
		countDown.AddComponent<TextMesh> ();
		countDown.AddComponent<CountDown> ();
		new GameObject ("ProgressBar").AddComponent<ProgressBar> ();
		var score = new GameObject ("Score");
		score.AddComponent<TextMesh> ();
		score.AddComponent<ScoreCounter> ();
		score.AddComponent<ScoreScaler> ().growth = new AnimationCurve (new Keyframe (0, 0.125f), new Keyframe (1, 1));
		var shadow = Child (score, "Shadow", 0.05f, -0.05f);
		shadow.AddComponent<TextMesh> ();
		shadow.AddComponent<ShadowScript> ();
		var ending = new GameObject ("Ending");
		ending.AddComponent<EndingScript> ();
		Child (ending, "Message", 0, 0).AddComponent<TextMesh> ().text = "Time is up";
		new GameObject ("DebugInput").AddComponent<DebugInput> ();
	}

	private static GameObject Child(GameObject parent, string name, float x, float y) {
		var child = new GameObject (name);
		child.transform.parent = parent.transform;
		child.transform.localPosition = new Vector3 (x, y, 0);
		return child;
	}

	/// <summary>
	/// Registers the level, loads it and runs its first frames.
	/// </summary>
	public static void Load() {
		Engine.levels = new Action[] { Build };
		Engine.Load (0);
		Engine.Frame ();
		Engine.Frame ();
	}

	/// <summary>
	/// Feeds one command to the input: key NAME, drag DX DY, release, click TEXT, slide NAME VALUE or
	/// wait SECONDS. One frame then takes the input in, and one more lets what it made start.
	/// </summary>
	public static void Do(string command) {
		var words = command.Split (' ');
		switch (words [0]) {
		case "key":
			Input.keysDown.Add ((KeyCode)Enum.Parse (typeof(KeyCode), words [1]));
			break;
		case "drag":
			Input.mouseButton = Input.mouseButtonDown = true;
			Input.mousePosition = new Vector3 (Screen.width * 0.5f, Screen.height * 0.5f, 0);
			Engine.Frame ();
			Input.mousePosition += new Vector3 (float.Parse (words [1]), float.Parse (words [2]), 0);
			break;
		case "release":
			Input.mouseButton = false;
			break;
		case "click":
			GUI.clicked = command.Substring (6);
			break;
		case "slide":
			GUI.slides [words [1]] = float.Parse (words [2]);
			break;
		case "wait":
			Engine.Run (float.Parse (words [1]));
			break;
		default:
			throw new ArgumentException ("Unknown command: " + command);
		}
		Engine.Frame ();
		Engine.Frame ();
	}

	/// <summary>
	/// What the screen shows: the maze from its active walls with the player (P) and the target (T),
	/// the shown texts, the pointer, the progress bar and the GUI, and what the game asked the host.
	/// </summary>
	public static string Show() {
		var area = BlackBoard.Labyrinth.borders;
		int columns = (int)area.width * 2 + 1, rows = (int)area.height * 2 + 1;
		var grid = new char[rows, columns];
		for (int r = 0; r < rows; r++) {
			for (int c = 0; c < columns; c++) {
				grid [r, c] = r % 2 == 0 && c % 2 == 0 ? '+' : ' ';
			}
		}
		foreach (var obj in Engine.scene) {
			var parent = obj.transform.parent;
			if (obj.activeInHierarchy && obj.name != "label" && parent != null && parent.GetComponent<LabyrinthNode> () != null) {
				var p = obj.transform.position;
				grid [Mathf.RoundToInt ((p.y - area.y) * 2), Mathf.RoundToInt ((p.x - area.x) * 2)] = obj.name == "up" || obj.name == "down" ? '-' : '|';
			}
		}
		var player = BlackBoard.PlayerMovement;
		var target = BlackBoard.TargetScript;
		grid [(int)target.pos.y * 2 + 1, (int)target.pos.x * 2 + 1] = 'T';
		grid [(int)player.pos.y * 2 + 1, (int)player.pos.x * 2 + 1] = 'P';
		var screen = new StringBuilder ();
		for (int r = rows - 1; r >= 0; r--) {
			for (int c = 0; c < columns; c++) {
				screen.Append (grid [r, c]);
			}
			screen.AppendLine ();
		}
		screen.AppendLine ("player " + player.pos + " heading " + player.movingDir + " speed " + player.TrueMovementSpeed.ToString ("0.00") + " steps " + player.stepsTaken);
		screen.AppendLine ("target " + target.pos + " distance " + target.distance);
		foreach (var obj in Engine.scene) {
			var mesh = obj.GetComponent<TextMesh> ();
			if (mesh != null && obj.activeInHierarchy && obj.name != "label") {
				screen.AppendLine (obj.name + ": " + mesh.text + (obj.GetComponent<ScoreScaler> () != null ? "   scale " + (Vector2)obj.transform.localScale : ""));
			}
		}
		var arrow = GameObject.Find ("Pointer");
		if (arrow != null) {
			screen.AppendLine ("pointer offset " + (Vector2)(arrow.transform.position - player.transform.position) + " arrow up " + (Vector2)arrow.transform.up + " scale " + (Vector2)arrow.transform.localScale);
		}
		screen.AppendLine ("progress bar " + GameObject.Find ("ProgressBar").transform.localScale.x.ToString ("0.00"));
		screen.AppendLine ("gui: " + string.Join (" ", GUI.drawn));
		if (Application.openedURL != null) {
			screen.AppendLine ("opened " + Application.openedURL);
			Application.openedURL = null;
		}
		if (Application.quitRequested) {
			screen.AppendLine ("quit");
		}
		return screen.ToString ();
	}
}
