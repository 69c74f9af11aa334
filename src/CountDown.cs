/*
 * Countdown shown in a TextMesh that starts on the player's first step and gives other scripts the
 * time left, the finished state and the finish time.
 */
using UnityEngine;

/// <summary>
/// Visible countdown timer
/// </summary>
public class CountDown : MonoBehaviour
{
	public float totalTime = 60;
	internal float additionalTime = 0f;
	internal float startTime = -1;
	private float _finishTime = -1;
	private TextMesh t;

	public bool finished {
		get {
			return startTime >= 0 && ProgressFactor <= 0;
		}
	}

	public float FinishTime {
		get {
			return _finishTime < 0 ? Time.time : _finishTime;
		}
	}

	public float TimeLeft {
		get {
			// Extra time adds to the budget, e.g. totalTime 60, additionalTime 5 and 30 s elapsed
			// give 35 left, and ProgressFactor is then 35/60, clamped to 0..1.
			return (totalTime + additionalTime) - (Time.time - startTime);
		}
	}

	internal float ProgressFactor {
		get {
			return Mathf.Clamp01 (TimeLeft / totalTime);
		}
	}

	private void Awake() {
		BlackBoard.CountDown = this;
	}

	private void Start() {
		t = GetComponent<TextMesh>();
		t.text = totalTime.ToString ("0.0");
	}

	private void Update() {
		if (startTime < 0) {
			if (BlackBoard.PlayerMovement.stepsTaken > 0) { //start on first step
				startTime = Time.time;
			}
		} else if (!finished) {
			t.text = TimeLeft.ToString ("0.0");
		} else {
			if (_finishTime == -1) {
				_finishTime = Time.time;
			}
			t.text = "0.0";
		}
	}
}
