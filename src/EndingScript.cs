/*
 * Keeps its child objects hidden until the countdown finishes, then shows them all and destroys
 * this component so the check stops running.
 */
using UnityEngine;

/// <summary>
/// Handles fade-in animation for ending.
/// </summary>
public class EndingScript : MonoBehaviour {
	private void Awake() {
		BlackBoard.EndingScript = this;
	}
	
	private void Start () {
		foreach (Transform child in transform) {
			child.gameObject.SetActive (false);
		}
	}
	
	private void Update () {
		if (BlackBoard.CountDown.finished) {
			foreach (Transform child in transform) {
				child.gameObject.SetActive (true);
			}
			Destroy (this);
		}
	}
}
