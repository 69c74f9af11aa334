/*
 * Moves the player cell by cell through the labyrinth, sliding the transform toward the next cell
 * each frame and committing `pos` only on arrival or reversal. Arrow keys or the pointer target
 * become one direction per frame, which `Move` uses to start, reverse or queue motion. A queued
 * direction is taken at the next cell if that cell's walls allow it. `stepsTaken` counts arrivals,
 * and `Update` does nothing once the countdown has finished.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour {
	
	public Vector2 pos;
	public int stepsTaken;
	public Vector2 movingDir = Vector2.zero;
	public Vector2 queuedDir = Vector2.zero;
	
	public float movementSpeed = 5;
	public float TrueMovementSpeed {
		// The pointer's speedModifier is clamped to 0..1, so with movementSpeed 5 and a modifier
		// of 0.4 the player slides 2 world units per second.
		get {return movementSpeed * BlackBoard.PointerInput.speedModifier; }
		}
	
	/// <summary>
	/// Registering in Awake lets other scripts read it from BlackBoard in their Start.
	/// </summary>
	void Awake() {
		BlackBoard.PlayerMovement = this;
		}
		
	void Start () {
		SetPos(BlackBoard.Labyrinth.StartPos);
		}
	
	public void SetPos(Vector2 pos) {
		this.pos = pos;
		this.transform.position = BlackBoard.Labyrinth.GetWorldPos(pos);
		}
	void Update () {
		if(BlackBoard.CountDown.finished) return;
		DoInput();
		DoSliding();
		}
	
	void DoSliding() {
		if(movingDir == Vector2.zero) return;
		
			// newPos is this frame's candidate position; remaining is the vector from it to the
			// world position of the cell being entered.
			Vector2 newPos = (Vector2) this.transform.position + movingDir * TrueMovementSpeed * Time.deltaTime;
			var remaining = BlackBoard.Labyrinth.GetWorldPos(pos + movingDir) - newPos;
			
			// Sliding continues while remaining points the same way as movingDir on each axis.
			// Moving right toward x 3, newPos x 2.9 leaves remaining x 0.1 and keeps sliding,
			// while 3.05 flips its sign and counts as arrival.
			if(remaining.x < 0 == movingDir.x < 0 && remaining.y < 0 == movingDir.y < 0) {
				this.transform.position = Labyrinth.AddZDimension(newPos);
				}
			
			else {
				// Arrival commits the cell and snaps onto it, dropping any overshoot.
				pos += movingDir;
				this.transform.position = BlackBoard.Labyrinth.GetWorldPosWithDepth(pos);
				this.stepsTaken ++;
				
				// A valid queued turn wins; otherwise motion continues straight if open, else
				// stops.
				if(IsValidDirection(pos, queuedDir)) {
					movingDir = queuedDir;
					queuedDir = Vector2.zero;
					}
					
				else if(!IsValidDirection(pos, movingDir)) {
					movingDir = Vector2.zero;
					}
				}
		
		}
	
	void DoInput() {
		Move(InputDirToVector(GetInputDir()));
		}
		
	void Move(Vector2 v) {
		// Validity is judged from the cell being entered (pos + movingDir), or from pos when at
		// rest. No input clears the queue, and input at rest starts moving at once.
		if(IsValidDirection(pos + movingDir, v)) {
			if(v == Vector2.zero) {
				queuedDir = Vector2.zero;
				}
			
			else if(movingDir == Vector2.zero) {
				movingDir = v;
				queuedDir = Vector2.zero;
				}
				
			else if(movingDir == -v) {
				// Reversal: at (2,2) moving right, pressing left sets pos to (3,2) and heads left,
				// so the player slides back to (2,2) from mid-way.
				pos += movingDir;
				movingDir = v;
				queuedDir = Vector2.zero;
				}
			}
			
		// Runs on every path but no input, so a valid move is also left queued and an invalid one
		// is kept for the next cell.
		if(v != Vector2.zero) queuedDir = v;
		
		}
	
	// check if moving from pos in dir is valid
	bool IsValidDirection(Vector2 pos, Vector2 dir) {
		// A zero direction is never valid, so nothing queued never replaces movingDir.
		if(dir == Vector2.zero)
			return false;
		
		// The destination node's wall on the side facing the source decides. A null node, outside
		// the grid, is invalid.
		var node = BlackBoard.Labyrinth.GetNode(pos + dir);
		if(node == null)
			return false;
		
		return
			dir == Vector2.up    && !node.downWall  || // we're going up,    and there's no wall below 
			dir == -Vector2.up   && !node.upWall    || // we're going down,  and there's no wall above 
			dir == Vector2.right && !node.leftWall  || // we're going right, and there's no wall to the left 
			dir == -Vector2.right && !node.rightWall;  // we're going left,  and there's no wall to the right 
		
		}
	
	#region ARROW KEY AND POINTER INPUT
	enum InputDir {none, up, down, left, right};

	Transform moveTarget {
		get { return BlackBoard.PointerInput._t; }
		}
	
	InputDir GetInputDir() {
		if(Input.GetKeyDown(KeyCode.UpArrow))
			return InputDir.up;
			
		if(Input.GetKeyDown(KeyCode.DownArrow))
			return InputDir.down;
			
		if(Input.GetKeyDown(KeyCode.LeftArrow))
			return InputDir.left;
			
		if(Input.GetKeyDown(KeyCode.RightArrow))
			return InputDir.right;
		
		
		// ------------- MOUSE MOVEMENT ----------------
		
		// mouse moving:
		var offset = moveTarget.position - this.transform.position;
		
		// The threshold doubles for the direction opposite current motion. Moving right, left
		// needs offset.x below -1 while right needs above 0.5.
		float minDistance = 0.5f;
		
		InputDir dirX = InputDir.none;
		InputDir dirY = InputDir.none;
		InputDir dir = InputDir.none;
		
		if(offset.x > minDistance * (movingDir == -Vector2.right ? 2 : 1))
			dirX = InputDir.right;
		else if(offset.x < -minDistance * (movingDir == Vector2.right ? 2 : 1))
			dirX = InputDir.left;
		
		
		if(offset.y > minDistance * (movingDir == -Vector2.up ? 2 : 1))
			dirY = InputDir.up;
		else if(offset.y < -minDistance * (movingDir == Vector2.up ? 2 : 1))
			dirY = InputDir.down;
		
		
		// After the swap, dirX holds the axis with the larger offset.
		if(Mathf.Abs(offset.x) < Mathf.Abs(offset.y)) {
			var t = dirX;
			dirX = dirY;
			dirY = t;
			}
		
		// Prefers a change: the dominant direction if it differs from movingDir and is open, else
		// the other axis under the same test. Failing both, the dominant one is taken if it
		// differs, even if blocked, and Move queues it. A direction equal to movingDir yields
		// none.
		if(InputDirToVector(dirX) != movingDir && IsValidDirection(pos, InputDirToVector(dirX))) { // prioritize not going back
			dir = dirX;
		} else if(InputDirToVector(dirY) != movingDir && IsValidDirection(pos, InputDirToVector(dirY))) { // prioritize not going back
			dir = dirY;
		} else if(InputDirToVector(dirX) != movingDir) {
			dir = dirX;
			} 
			
		
		return dir;
		}
	
	static Vector2 InputDirToVector(InputDir d) {
		switch(d) {
			case(InputDir.up): 		return Vector2.up;
			case(InputDir.down): 	return -Vector2.up;
			case(InputDir.left):	return -Vector2.right;
			case(InputDir.right):	return Vector2.right;
			default:				return Vector2.zero;
			}
		}
	#endregion
	
	/// <summary>
	/// Snaps to the committed cell, clears both directions and recentres the pointer offset.
	/// </summary>
	public void Halt() {
		transform.position = BlackBoard.Labyrinth.GetWorldPosWithDepth(pos);
		movingDir = queuedDir = Vector2.zero;
		BlackBoard.PointerInput.Reset();
		}
	}
