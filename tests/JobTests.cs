/*
 * These xUnit tests load the example's level before each test and drive it with the text commands
 * Scene.Do accepts: drag, release, wait, key, click and slide. They then read the result back from
 * the BlackBoard's scripts, the text meshes and the engine's static state. Aim turns a wanted
 * pointer offset into a pixel drag, and Catch uses Aim to steer along the maze's shortest path.
 * Walls replaces the generated maze with a hand-made corridor, and RunOut starts the countdown and
 * plays it to its end.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in's state is static.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// One test a job of ../shared/JOBS.md, then the rules they rest on: the level as the example loads it,
/// driven by the example's commands.
/// </summary>
public class JobTests {
	/// <summary>
	/// Each getter asks the BlackBoard anew, so after a reload the tests see the new scene's
	/// scripts rather than ones kept from before.
	/// </summary>
	private static PlayerMovement Player { get { return BlackBoard.PlayerMovement; } }
	private static TargetScript Target { get { return BlackBoard.TargetScript; } }
	private static Labyrinth Maze { get { return BlackBoard.Labyrinth; } }

	/// <summary>
	/// The pointer's offset from the player.
	/// </summary>
	private static Vector2 Offset { get { return BlackBoard.PointerInput.transform.position - Player.transform.position; } }

	/// <summary>
	/// xUnit builds a new instance for each test, so this runs before every test. Stored settings
	/// are cleared before Scene.Load so that the loaded scripts start from their defaults, and the
	/// mouse button and quit flag are reset.
	/// </summary>
	public JobTests() {
		PlayerPrefs.DeleteAll ();
		Input.mouseButton = false;
		Application.quitRequested = false;
		Scene.Load ();
	}

	/// <summary>
	/// Assumes an object of that name exists and carries a TextMesh.
	/// </summary>
	private static string Text(string name) {
		return GameObject.Find (name).GetComponent<TextMesh> ().text;
	}

	/// <summary>
	/// A drag by the pixels that bring the pointer's offset to the one given.
	/// </summary>
	private static void Aim(Vector2 offset) {
		// One pixel moves the pointer 2 * orthographicSize / Screen.height world units times the
		// sensitivity, so this inverts that. With the starting size 6.2 and sensitivity 2, an
		// offset change of 0.62 is the 20-pixel drag of DragOffsetsThePointerAndSteers. The drag
		// is measured from the current Offset, so the target is absolute, but the offset caps at
		// 2.
		var drag = (offset - Offset) * (Screen.height / (2 * Camera.main.orthographicSize * BlackBoard.PointerInput.sensitivity));
		Scene.Do ("drag " + drag.x + " " + drag.y);
	}

	/// <summary>
	/// Steers along the shortest path, aiming at each turn before the cell where it is taken, until the
	/// target is caught or until the condition given.
	/// </summary>
	private static void Catch(Func<bool> until = null) {
		// The capture count is taken before looping, so the default condition stops at exactly one
		// new capture.
		int captured = Target.captured;
		until = until ?? (() => Target.captured > captured);
		// The 300-iteration cap ends the loop if the player gets stuck, leaving the test's asserts
		// to fail instead of hanging.
		for (int i = 0; i < 300 && !until (); i++) {
			// Plans from the cell being entered, so a turn is aimed before the player reaches it.
			// When stopped, movingDir is zero and this is the current cell.
			var cell = Player.pos + Player.movingDir;
			var path = Maze.FindShortestPath (cell, Target.pos);
			// A one-entry path means the player is already on the target's cell, so it keeps
			// going. The factor 2 gives the capped offset and full speed.
			Aim ((path.Count > 1 ? path [1] - cell : Player.movingDir) * 2);
		}
	}

	private static bool Passable(Vector2 cell, Vector2 dir) {
		var node = Maze.GetNode (cell);
		// Any direction other than up, down or right counts as left, including zero.
		return dir == Vector2.up ? !node.upWall : dir == -Vector2.up ? !node.downWall : dir == Vector2.right ? !node.rightWall : !node.leftWall;
	}

	/// <summary>
	/// Up or right out of the start cell, whichever the maze opens.
	/// </summary>
	private static Vector2 OpenDirection() {
		// MazeIsPerfectAndShownByOneNodeACell asserts that the start cell's left and down walls
		// are closed and that every cell is reachable. One of up or right is therefore open.
		return Passable (Player.pos, Vector2.up) ? Vector2.up : Vector2.right;
	}

	/// <summary>
	/// One step starts the clock; the countdown is then run out, the ending shown for at most a second.
	/// </summary>
	private static void RunOut() {
		// The clock waits for the first step, so without this move the loop below would never end.
		Aim (OpenDirection () * 2);
		Scene.Do ("release");
		while (!BlackBoard.CountDown.finished) {
			Scene.Do ("wait 1");
		}
	}

	/// <summary>
	/// Closes every wall, then opens the ones named: up or right of a cell. The target is put in the far
	/// corner, out of the way.
	/// </summary>
	private static void Walls(params (int x, int y, Vector2 dir)[] open) {
		// Moving the target first keeps the corridor tests from catching it.
		Target.pos = new Vector2 (6, 6);
		for (int x = 0; x < Maze.width; x++) {
			for (int y = 0; y < Maze.height; y++) {
				var node = Maze.GetNode (new Vector2 (x, y));
				// Edits the wall objects that GetNode returns, which the maze itself uses, as the
				// later moves show.
				node.upWall = node.downWall = node.leftWall = node.rightWall = true;
			}
		}
		foreach (var (x, y, dir) in open) {
			// Both sides of each opening are cleared so that the shared-wall rule checked in
			// MazeIsPerfectAndShownByOneNodeACell holds. Any direction other than up is treated as
			// right, and the neighbour must lie inside the maze.
			LabyrinthWalls from = Maze.GetNode (new Vector2 (x, y)), to = Maze.GetNode (new Vector2 (x, y) + dir);
			if (dir == Vector2.up) {
				from.upWall = to.downWall = false;
			} else {
				from.rightWall = to.leftWall = false;
			}
		}
	}

	[Fact]
	public void StartLoadsTheLevel() {
		Assert.NotNull (Maze.GetNode (new Vector2 (6, 6)));
		Assert.Null (Maze.GetNode (new Vector2 (7, 0)));
		// A 7-by-7 maze gives size 6.2, and a 9-wide one gives 8.2 in
		// RBuildsANewMazeFromThePlayersCell.
		Assert.Equal (6.2f, Camera.main.orthographicSize, 4);
		Assert.Equal (Vector2.zero, Maze.StartPos);
		Assert.Equal (Maze.StartPos, Player.pos);
		var path = Maze.FindShortestPath (Player.pos, Target.pos);
		Assert.Equal (Target.pos, path.Last ());
		// The path includes both ends, so a neighbouring target has distance 2.
		Assert.Equal (path.Count, Target.distance);
		Assert.Equal ("60.0", Text ("CountDown"));
		Assert.Equal ("0", Text ("Score"));
		Assert.Equal ("0", Text ("Shadow"));
	}

	[Fact]
	public void MazeIsPerfectAndShownByOneNodeACell() {
		int openWalls = 0;
		for (int x = 0; x < 7; x++) {
			for (int y = 0; y < 7; y++) {
				var cell = new Vector2 (x, y);
				LabyrinthWalls node = Maze.GetNode (cell), up = Maze.GetNode (cell + Vector2.up), right = Maze.GetNode (cell + Vector2.right);
				// A cell's up wall must match the down wall of the cell above it, and an edge
				// cell's outer walls stay closed.
				Assert.Equal (up == null || up.downWall, node.upWall);
				Assert.Equal (right == null || right.leftWall, node.rightWall);
				Assert.True ((x > 0 || node.leftWall) && (y > 0 || node.downWall));
				// Only up and right openings are counted, so each opening between two cells is
				// counted once.
				openWalls += (node.upWall ? 0 : 1) + (node.rightWall ? 0 : 1);
				Assert.NotEmpty (Maze.FindShortestPath (Vector2.zero, cell));
			}
		}
		// Every cell reached through 48 openings: a tree, with one way between any two cells.
		Assert.Equal (48, openWalls);

		// One LabyrinthNode per cell. Only the left column draws a left wall and only the bottom
		// row a down wall, going by the "Node x,y" names.
		var nodes = Engine.scene.Select (g => g.GetComponent<LabyrinthNode> ()).Where (n => n != null).ToList ();
		Assert.Equal (49, nodes.Count);
		foreach (var node in nodes) {
			Assert.Equal (node.walls.upWall, node.transform.Find ("up").gameObject.activeSelf);
			Assert.Equal (node.walls.rightWall, node.transform.Find ("right").gameObject.activeSelf);
			Assert.Equal (node.name.StartsWith ("Node 0,"), node.transform.Find ("left") != null);
			Assert.Equal (node.name.EndsWith (",0"), node.transform.Find ("down") != null);
		}

		var path = Maze.FindShortestPath (Vector2.zero, new Vector2 (6, 6));
		Assert.Equal (Vector2.zero, path [0]);
		Assert.Equal (new Vector2 (6, 6), path.Last ());
		// No cell repeats, and each step below passes through an open wall.
		Assert.Equal (path.Count, path.Distinct ().Count ());
		for (int i = 1; i < path.Count; i++) {
			Assert.True (Passable (path [i - 1], path [i] - path [i - 1]));
		}
	}

	[Fact]
	public void DragOffsetsThePointerAndSteers() {
		var dir = OpenDirection ();
		var start = Player.transform.position;
		Scene.Do ("drag " + dir.x * 20 + " " + dir.y * 20);
		// 20 pixels of a 12.4-unit-high view, times the sensitivity 2.
		Assert.Equal (0.62f, Vector3.Dot (Offset, dir), 4);
		Assert.Equal (dir, Player.movingDir);
		Assert.NotEqual (start, Player.transform.position);
		// Speed scales with the offset's share of its cap: 0.62 of 2 gives 5 * 0.62 / 2 = 1.55.
		Assert.Equal (5 * 0.62f / 2, Player.TrueMovementSpeed, 4);
		var arrow = GameObject.Find ("Pointer").transform;
		Assert.Equal (1, Vector3.Dot (arrow.up, dir), 4);
		// The arrow is as long as the offset and half as wide.
		Assert.Equal (0.31f, arrow.localScale.x, 4);
		Assert.Equal (0.62f, arrow.localScale.y, 4);

		Scene.Do ("drag " + dir.x * 1000 + " " + dir.y * 1000);
		// 1000 pixels would be 31 units, but the offset stops at 2.
		Assert.Equal (2, Vector3.Dot (Offset, dir), 4);
		Scene.Do ("release");
		Scene.Do ("wait 1");
		Assert.Equal (0, Player.TrueMovementSpeed);
	}

	[Fact]
	public void ArrowKeysSetTheDirectionAndReverseAtOnce() {
		// Below the steering threshold on both axes: it only gives the speed.
		Scene.Do ("drag 15 15");
		Assert.Equal (Vector2.zero, Player.movingDir);
		// 15 pixels give about 0.465 units on each axis.
		Assert.Equal (5 * ((Vector3)Offset).magnitude / 2, Player.TrueMovementSpeed, 4);
		var dir = OpenDirection ();
		Scene.Do (dir == Vector2.up ? "key UpArrow" : "key RightArrow");
		Assert.Equal (dir, Player.movingDir);
		// After 0.3 s the player already counts as on the next cell, and the reverse still takes
		// effect at once.
		Scene.Do ("wait 0.3");
		Scene.Do (dir == Vector2.up ? "key DownArrow" : "key LeftArrow");
		Assert.Equal (-dir, Player.movingDir);
		Assert.Equal (dir, Player.pos);
		// Back on the start cell, the maze's edge stops it.
		Scene.Do ("wait 1");
		Assert.Equal (Vector2.zero, Player.pos);
		Assert.Equal (Vector2.zero, Player.movingDir);
		// A turn tapped before the cell where it opens is taken there.
		Walls ((0, 0, Vector2.right), (1, 0, Vector2.right), (1, 0, Vector2.up));
		Scene.Do ("key RightArrow");
		Scene.Do ("key UpArrow");
		Scene.Do ("wait 1.5");
		Assert.Equal (new Vector2 (1, 1), Player.pos);
	}

	[Fact]
	public void CatchingTheTargetRewardsAndBuildsANewMaze() {
		int distance = Target.distance;
		var oldNode = Maze.GetNode (Vector2.zero);
		// The first step starts the clock, so the sum below stays fixed while it runs.
		Catch (() => Player.stepsTaken > 0);
		// Time left plus time passed moves only by the time added.
		float clock = BlackBoard.CountDown.TimeLeft + Time.time;
		Catch ();
		Assert.Equal (1, Target.captured);
		// The bonus is distance / 5 seconds; a distance of 12 adds 2.4.
		Assert.Equal (distance / 5f, BlackBoard.CountDown.TimeLeft + Time.time - clock, 3);
		Assert.NotSame (oldNode, Maze.GetNode (Vector2.zero));
		Assert.Equal (Maze.FindShortestPath (Player.pos, Target.pos).Count, Target.distance);
		Assert.NotEqual (Player.pos, Target.pos);
		Assert.Equal (Vector2.zero, Player.movingDir);
		Assert.Equal (Vector2.zero, Offset);
		// The shortest way: no extra moves.
		Assert.Equal (5 + Mathf.RoundToInt (0.7f * distance) + ", 0", Text ("Score"));
	}

	[Fact]
	public void CountdownRunsOutIntoTheEnding() {
		Assert.Null (GameObject.Find ("Message"));
		Aim (OpenDirection () * 2);
		Scene.Do ("release");
		Scene.Do ("wait 30");
		var countDown = BlackBoard.CountDown;
		Assert.Equal (countDown.TimeLeft.ToString ("0.0"), Text ("CountDown"));
		// The bar's width is 6.2 * 1.2 times the share of 60 s left; 30 s left gives 3.72.
		Assert.Equal (6.2f * 1.2f * countDown.TimeLeft / 60, GameObject.Find ("ProgressBar").transform.localScale.x, 3);

		Scene.Do ("wait 32");
		Assert.Equal ("0.0", Text ("CountDown"));
		Assert.Equal (0, GameObject.Find ("ProgressBar").transform.localScale.x);
		Assert.NotNull (GameObject.Find ("Message"));
		Assert.Equal (8, GameObject.Find ("Score").transform.localScale.x);
		Assert.Equal (Text ("Score"), Text ("Shadow"));
		var stopped = Player.transform.position;
		Scene.Do ("drag 0 100");
		// At the ending, drags neither move the player nor offset the pointer.
		Assert.Equal (stopped, Player.transform.position);
		Assert.True (((Vector3)Offset).magnitude < 0.001f);
	}

	[Fact]
	public void KeysRestartTheGame() {
		var countDown = BlackBoard.CountDown;
		Scene.Do ("key Backspace");
		// Comparing with == null detects the destroyed script after the reload.
		Assert.True (countDown == null);
		countDown = BlackBoard.CountDown;
		Scene.Do ("key T");
		Assert.True (countDown == null);
		RunOut ();
		countDown = BlackBoard.CountDown;
		Scene.Do ("wait 2");
		// After two seconds of the ending, any key reloads.
		Scene.Do ("key UpArrow");
		Assert.True (countDown == null);
		Assert.Equal ("60.0", Text ("CountDown"));
	}

	[Fact]
	public void RBuildsANewMazeFromThePlayersCell() {
		Aim (OpenDirection () * 2);
		Scene.Do ("release");
		Scene.Do ("wait 1.5");
		var cell = Player.pos;
		Assert.NotEqual (Vector2.zero, cell);
		Scene.Do ("click settings");
		// The new width applies only when R rebuilds the maze.
		Scene.Do ("slide Labyrinth.width 9");
		var oldNode = Maze.GetNode (Vector2.zero);
		Scene.Do ("key R");
		Assert.NotSame (oldNode, Maze.GetNode (Vector2.zero));
		Assert.NotNull (Maze.GetNode (new Vector2 (8, 6)));
		Assert.Equal (cell, Maze.StartPos);
		Assert.Equal (cell, Player.pos);
		Assert.Equal (8.2f, Camera.main.orthographicSize, 4);
		Assert.Equal (Maze.FindShortestPath (Player.pos, Target.pos).Count, Target.distance);
	}

	[Fact]
	public void SettingsChangeAndStoreTheLiveValues() {
		Scene.Do ("click settings");
		Assert.Contains ("Labyrinth.height: 7", GUI.drawn);
		Scene.Do ("slide PlayerMovement.movementSpeed 30");
		Scene.Do ("slide Labyrinth.height 4.4");
		// 30 is stored as 20 and 4.4 as 4, yet the maze keeps 7 rows until rebuilt.
		Assert.Equal (20, Player.movementSpeed);
		Assert.Equal (20, PlayerPrefs.GetFloat ("PlayerMovement.movementSpeed"));
		Assert.Equal (4, PlayerPrefs.GetInt ("Labyrinth.height"));
		Assert.NotNull (Maze.GetNode (new Vector2 (0, 6)));
		Scene.Do ("click http://studio.example/maze");
		Assert.Equal ("http://studio.example/maze", Application.openedURL);
		Scene.Do ("click hide");
		Assert.Equal (new[] { "[settings]" }, GUI.drawn);

		Scene.Do ("click settings");
		// After Reset the speed stays 20 and the maze has the stored 4 rows.
		Scene.Do ("click Reset");
		Assert.Equal (20, Player.movementSpeed);
		Assert.NotNull (Maze.GetNode (new Vector2 (0, 3)));
		Assert.Null (Maze.GetNode (new Vector2 (0, 4)));
		// Loaded also when the settings' Awake runs before the pointer's.
		PlayerPrefs.SetFloat ("PointerInput.arrowLength", 3);
		// The reversed scene makes the settings' Awake run before the pointer's.
		Engine.levels = new Action[] { () => { Scene.Build (); Engine.scene.Reverse (); } };
		Engine.Load (0);
		Assert.Equal (3, BlackBoard.PointerInput.arrowLength);
	}

	[Fact]
	public void EscapeQuitsAndKRemovesThePointer() {
		Scene.Do ("key Escape");
		Assert.True (Application.quitRequested);
		Scene.Do ("key K");
		Assert.True (BlackBoard.PointerInput == null);
		Assert.Null (GameObject.Find ("Pointer"));
	}

	[Fact]
	public void BlackBoardFindsUnregisteredScriptsAndThrowsWhenNoneIsLeft() {
		var score = GameObject.Find ("Score");
		// Clearing the registration forces the BlackBoard to search the scene.
		BlackBoard.ScoreCounter = null;
		Assert.Same (score.GetComponent<ScoreCounter> (), BlackBoard.ScoreCounter);
		UnityEngine.Object.Destroy (score);
		// The wait lets the destroy take effect before the lookup.
		Scene.Do ("wait 0");
		var e = Assert.Throws<Exception> (() => BlackBoard.ScoreCounter);
		Assert.Equal ("No script in scene: ScoreCounter", e.Message);
	}

	[Fact]
	public void QueuedTurnWinsOverStraightAndWallsStopThePlayer() {
		// A corridor along the bottom row, with a branch up from its third cell.
		Walls ((0, 0, Vector2.right), (1, 0, Vector2.right), (2, 0, Vector2.right), (2, 0, Vector2.up), (2, 1, Vector2.up));
		// Mostly up but also right, so the player runs right and takes the up branch at (2,0). It
		// stops at the dead end (2,2) after the steps (1,0), (2,0), (2,1) and (2,2).
		Aim (new Vector2 (1, 1.5f));
		Scene.Do ("wait 2");
		Assert.Equal (new Vector2 (2, 2), Player.pos);
		Assert.Equal (Vector2.zero, Player.movingDir);
		Assert.Equal (4, Player.stepsTaken);
		Assert.Empty (Maze.FindShortestPath (Vector2.zero, new Vector2 (0, 1)));
	}

	[Fact]
	public void ReversingTakesTwiceThePull() {
		Walls ((0, 0, Vector2.right), (1, 0, Vector2.right), (2, 0, Vector2.right));
		Aim (new Vector2 (2, 0));
		// A pull of 0.8 against motion does not reverse it, while 1.2 does.
		Aim (new Vector2 (-0.8f, 0));
		Assert.Equal (Vector2.right, Player.movingDir);
		Aim (new Vector2 (-1.2f, 0));
		Assert.Equal (-Vector2.right, Player.movingDir);
	}

	[Fact]
	public void ScoreRisesByFiveAtLeast() {
		int distance = Target.distance;
		// Padding the steps by three times the distance drops the reward to its floor of 5. The
		// second field shows those 3 * distance extra moves.
		Player.stepsTaken += 3 * distance;
		Catch ();
		Assert.Equal ("5, " + 3 * distance, Text ("Score"));
	}

	[Fact]
	public void CountdownWaitsForTheFirstStepAndFixesItsFinishTime() {
		// Without a first step, the clock stays at 60 however long the wait.
		Scene.Do ("wait 61");
		Assert.False (BlackBoard.CountDown.finished);
		Assert.Equal ("60.0", Text ("CountDown"));
		RunOut ();
		float finishTime = BlackBoard.CountDown.FinishTime;
		Scene.Do ("wait 1");
		Assert.Equal (finishTime, BlackBoard.CountDown.FinishTime);
	}

	[Fact]
	public void AtTheEndingOnlyBackspaceReloadsWithinTwoSeconds() {
		RunOut ();
		var countDown = BlackBoard.CountDown;
		// An arrow key right at the ending is ignored, while Backspace reloads.
		Scene.Do ("key UpArrow");
		Assert.False (countDown == null);
		Scene.Do ("key Backspace");
		Assert.True (countDown == null);
	}
}
