/*
 * Adds points each time the target's capture count changes, comparing the player's steps since the
 * previous capture with the recorded shortest-path length. It shows the score and the extra steps.
 */
using UnityEngine;

public class ScoreCounter : MonoBehaviour {
	int score, distance;
		
	TextMesh t;
	
	int prevMoved, prevCaptured;
	
	int minScore = 5;
	float bonusPerStep = 0.7f;
		
	void Awake() {
		BlackBoard.ScoreCounter = this;
		}
	
	void Start () {
		t = (TextMesh) GetComponent("TextMesh");
		t.text = "0";
		}
	
	void Update () {
		// distance is zeroed after each capture and re-read next frame from the new target.
		if(distance == 0)
			distance = BlackBoard.TargetScript.distance;
		
		if(prevCaptured != BlackBoard.TargetScript.captured) {
			prevCaptured = BlackBoard.TargetScript.captured;
			int stepsTaken = BlackBoard.PlayerMovement.stepsTaken;
			
			int movs = stepsTaken - prevMoved + 1;
			
			prevMoved = stepsTaken;
			
			int extra_movs = movs - distance;
			
			// With distance 10 and 12 moves, extra is 2 and the bonus is round(0.7 * 8) = 6, so
			// the score gains 11.
			score += minScore + Mathf.Max(0, (int)Mathf.Round(bonusPerStep * (distance - extra_movs)));

			t.text = score + ", " + extra_movs;
			
			distance = 0;
			}
		}
	}
