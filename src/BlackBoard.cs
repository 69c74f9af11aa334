/*
 * Static registry that lets scene scripts reach each other without holding direct references. Five
 * components are found lazily through FindScript, and their own Awake can also register them
 * through the setters. The other four are plain fields that stay null until their component
 * assigns itself.
 */
using UnityEngine;
using System;

/// <summary>
/// Component cache.
/// </summary>
public class BlackBoard {
	private static Labyrinth _labyrinth;
	private static PlayerMovement _playerMovement;
	private static TargetScript _targetScript;
	private static CountDown _countDown;
	private static ScoreCounter _scoreCounter;
	public static ScaleCameraToFit ScaleCameraToFit;
	public static PointerInput PointerInput;
	public static DebugInput DebugInput;
	public static EndingScript EndingScript;

	public static Labyrinth Labyrinth {
		get {
			return FindScript (ref _labyrinth);
		}
		set {
			_labyrinth = value;
		}
	}

	public static PlayerMovement PlayerMovement {
		get {
			return FindScript (ref _playerMovement);
		}
		set {
			_playerMovement = value;
		}
	}

	public static TargetScript TargetScript {
		get {
			return FindScript (ref _targetScript);
		}
		set {
			_targetScript = value;
		}
	}

	public static CountDown CountDown {
		get {
			return FindScript (ref _countDown);
		}
		set {
			_countDown = value;
		}
	}

	public static ScoreCounter ScoreCounter {
		get {
			return FindScript (ref _scoreCounter);
		}
		set {
			_scoreCounter = value;
		}
	}

	/// <summary>
	/// The scene is searched only while the cached field is null, so the lookup normally happens
	/// once. Unity treats a destroyed component as null, which starts a new search. Throws when no
	/// instance exists in the scene.
	/// </summary>
	private static T FindScript<T>(ref T script) where T : Component {
		if (script == null) {
			script = GameObject.FindObjectOfType<T> ();
			if (script == null) {
				throw new Exception ("No script in scene: " + typeof(T).Name);
			}
		}
		return script;
	}
}
