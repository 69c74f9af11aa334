// Plain stand-in for the Unity 4 engine, not Unity's code: input and immediate-mode GUI as the game's
// scripts use them. The host sets the input for the coming frame and reads back what the GUI drew.
using System.Collections.Generic;

namespace UnityEngine {
	public enum KeyCode { None, Backspace, Escape, UpArrow, DownArrow, LeftArrow, RightArrow, K, R, T }

	public struct Touch {
		public Vector2 position;
	}

	/// <summary>
	/// Set by the host: keysDown and mouseButtonDown hold for one frame, the rest until changed.
	/// </summary>
	public static class Input {
		public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		public static bool mouseButton, mouseButtonDown;
		public static Vector3 mousePosition;
		public static Touch[] touches = new Touch[0];

		public static int touchCount {
			get { return touches.Length; }
		}

		public static bool anyKeyDown {
			get { return keysDown.Count > 0 || mouseButtonDown; }
		}

		public static bool GetKeyDown(KeyCode key) {
			return keysDown.Contains(key);
		}

		public static bool GetMouseButton(int button) {
			return button == 0 && mouseButton;
		}

		public static bool GetMouseButtonDown(int button) {
			return button == 0 && mouseButtonDown;
		}
	}

	public static class Screen {
		public static int width = 480, height = 800;
	}

	public enum EventType { repaint, keyDown }

	/// <summary>
	/// In OnGUI, a keyDown event for a key pressed this frame.
	/// </summary>
	public class Event {
		public EventType type;
		public KeyCode keyCode;

		public static Event current;
	}

	public enum TextAnchor { MiddleCenter }

	public class GUIStyle {
		public int fontSize;
		public TextAnchor alignment;

		public GUIStyle() {
		}

		public GUIStyle(GUIStyle other) {
			fontSize = other.fontSize;
			alignment = other.alignment;
		}
	}

	public class GUISkin {
		public GUIStyle button = new GUIStyle(), label = new GUIStyle(), textArea = new GUIStyle();
	}

	/// <summary>
	/// A button answers true in the frame whose clicked text is its own; drawn keeps what the last
	/// frame drew.
	/// </summary>
	public static class GUI {
		public static GUISkin skin = new GUISkin();
		public static string clicked;
		/// <summary>
		/// Values the host sets for sliders, by the start of the label drawn before each; a slider
		/// takes its value once.
		/// </summary>
		public static readonly Dictionary<string, float> slides = new Dictionary<string, float>();
		public static readonly List<string> drawn = new List<string>();

		public static bool Button(Rect position, string text) {
			drawn.Add("[" + text + "]");
			return text == clicked;
		}
	}

	public static class GUILayout {
		private static string lastLabel = "";

		public static void BeginArea(Rect screenRect, GUIStyle style) {
		}

		public static void EndArea() {
		}

		public static void FlexibleSpace() {
		}

		public static void Label(string text) {
			GUI.drawn.Add(text);
			lastLabel = text;
		}

		public static bool Button(string text, GUIStyle style = null) {
			return GUI.Button(new Rect(), text);
		}

		/// <summary>
		/// The value the host set for the slider, held within its range, else the value it was given.
		/// </summary>
		public static float HorizontalSlider(float value, float leftValue, float rightValue) {
			foreach (var slide in GUI.slides) {
				if (lastLabel.StartsWith(slide.Key)) {
					GUI.slides.Remove(slide.Key);
					value = Mathf.Clamp(slide.Value, leftValue, rightValue);
					break;
				}
			}
			GUI.drawn.Add("<" + leftValue + " " + value.ToString("0.##") + " " + rightValue + ">");
			return value;
		}
	}
}
