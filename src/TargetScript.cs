/*
 * Places the target at a random cell far along the shortest path from the player. On capture it
 * extends the countdown, rebuilds the labyrinth, moves the target and counts the capture.
 */
using System.Collections.Generic;
using UnityEngine;

public class TargetScript : MonoBehaviour {
	
	public Vector2 pos;
	
	public int captured;
	
	public int distance;
	public List<Vector2> shortestPath;
	
	void Awake() {
		BlackBoard.TargetScript = this;
	}
	
	void Start() {
		RandomizePos();
	}
	
	void Update() {
		if(BlackBoard.PlayerMovement.pos == pos)
			GetCaptured();
	}
	
	/// <summary>
	/// The time reward equals the path length divided by the player's current speed.
	/// </summary>
	void GetCaptured() {
		
		// reward
		BlackBoard.CountDown.additionalTime += distance / BlackBoard.PlayerMovement.TrueMovementSpeed;
		
		// setup new labyrinth
		BlackBoard.Labyrinth.CreateLabyrinth(new Vector2(Random.Range(0, BlackBoard.Labyrinth.width), Random.Range(0, BlackBoard.Labyrinth.height)));
		
		RandomizePos();
		
		captured ++;
	}
	
	internal void RandomizePos() {
		int width = BlackBoard.Labyrinth.width, height = BlackBoard.Labyrinth.height;
		
		// A grid one cell wide or high leaves the target where it is.
		if(width <= 1 || height <= 1)
			return;
		
		// The required distance starts at 10 and drops 0.1 per try. Since a path count is never
		// negative, the loop ends after about a hundred tries at most.
		float minDistance = 10;
		
		// pick random position
		do {
			
			pos = new Vector2(Random.Range(0, width), Random.Range(0, height));
			shortestPath = BlackBoard.Labyrinth.FindShortestPath(BlackBoard.PlayerMovement.pos, pos);
			distance = shortestPath.Count;
			
			// emergency abort
			if(minDistance < -1) {
				break;
				}
			
			minDistance -= 0.1f;
			// pick again if distance is smaller than the minimum
			} while(distance < minDistance);
		
		
		
		// update position
		transform.position = BlackBoard.Labyrinth.GetWorldPos(pos);
		
		// Halt stops the player in its committed cell before the new target is chased.
		BlackBoard.PlayerMovement.Halt();
		
		}
}
