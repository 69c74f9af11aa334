using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The maze: width × height cells of LabyrinthWalls carved as a perfect maze, one unit a cell and
/// centred on the origin, each cell shown by a copy of the node prefab.
/// </summary>
public class Labyrinth : MonoBehaviour {
	public int width = 7;
	public int height = 7;
	public GameObject nodePrefab;
	private LabyrinthWalls[,] nodes = new LabyrinthWalls[0, 0];
	private static readonly Vector2[] directions = { Vector2.up, -Vector2.up, -Vector2.right, Vector2.right };

	/// <summary>
	/// The cell the last maze was carved from.
	/// </summary>
	public Vector2 StartPos { get; private set; }

	/// <summary>
	/// The last maze's extent in the world.
	/// </summary>
	public Rect borders {
		get {
			return new Rect (-nodes.GetLength (0) * 0.5f, -nodes.GetLength (1) * 0.5f, nodes.GetLength (0), nodes.GetLength (1));
		}
	}

	private void Awake() {
		BlackBoard.Labyrinth = this;
	}

	/// <summary>
	/// Built in Start, after DebugInput.Awake has loaded the stored size.
	/// </summary>
	private void Start() {
		CreateLabyrinth (Vector2.zero);
	}

	/// <summary>
	/// Replaces the maze and its node objects with a new one of the current size, carved from pos
	/// (held within the grid).
	/// </summary>
	public void CreateLabyrinth(Vector2 pos) {
		foreach (Transform node in transform) {
			Destroy (node.gameObject);
		}
		nodes = new LabyrinthWalls[width, height];
		for (int x = 0; x < width; x++) {
			for (int y = 0; y < height; y++) {
				nodes [x, y] = new LabyrinthWalls ();
				((GameObject)Instantiate (nodePrefab)).GetComponent<LabyrinthNode> ().Setup (new Vector2 (x, y), this);
			}
		}
		StartPos = new Vector2 (Mathf.Clamp (Mathf.RoundToInt (pos.x), 0, width - 1), Mathf.Clamp (Mathf.RoundToInt (pos.y), 0, height - 1));
		Carve (StartPos);
	}

	/// <summary>
	/// A random depth-first walk that opens the wall to an untraversed neighbour, backing up where there
	/// is none, until every cell is traversed: so there is one way between any two cells.
	/// </summary>
	private void Carve(Vector2 start) {
		var trail = new Stack<Vector2> ();
		GetNode (start).traversed = true;
		trail.Push (start);
		while (trail.Count > 0) {
			var cell = trail.Peek ();
			var open = new List<Vector2> ();
			foreach (var dir in directions) {
				var next = GetNode (cell + dir);
				if (next != null && !next.traversed) {
					open.Add (dir);
				}
			}
			if (open.Count == 0) {
				trail.Pop ();
				continue;
			}
			var step = open [Random.Range (0, open.Count)];
			OpenWall (GetNode (cell), GetNode (cell + step), step);
			GetNode (cell + step).traversed = true;
			trail.Push (cell + step);
		}
	}

	/// <summary>
	/// Opens the wall between two neighbours on both sides.
	/// </summary>
	private static void OpenWall(LabyrinthWalls from, LabyrinthWalls to, Vector2 dir) {
		if (dir == Vector2.up) {
			from.upWall = to.downWall = false;
		} else if (dir == -Vector2.up) {
			from.downWall = to.upWall = false;
		} else if (dir == Vector2.right) {
			from.rightWall = to.leftWall = false;
		} else {
			from.leftWall = to.rightWall = false;
		}
	}

	/// <summary>
	/// The cell's walls, or null outside the maze.
	/// </summary>
	public LabyrinthWalls GetNode(Vector2 cell) {
		int x = Mathf.RoundToInt (cell.x), y = Mathf.RoundToInt (cell.y);
		if (x < 0 || y < 0 || x >= nodes.GetLength (0) || y >= nodes.GetLength (1)) {
			return null;
		}
		return nodes [x, y];
	}

	/// <summary>
	/// The centre of the cell in the world, from the size of the maze built last.
	/// </summary>
	public Vector2 GetWorldPos(Vector2 cell) {
		return new Vector2 (cell.x - (nodes.GetLength (0) - 1) * 0.5f, cell.y - (nodes.GetLength (1) - 1) * 0.5f);
	}

	public Vector3 GetWorldPosWithDepth(Vector2 cell) {
		return AddZDimension (GetWorldPos (cell));
	}

	/// <summary>
	/// Takes z from y, so what is lower on the screen is nearer the camera.
	/// </summary>
	public static Vector3 AddZDimension(Vector3 p) {
		return new Vector3 (p.x, p.y, p.y);
	}

	/// <summary>
	/// The cells along a shortest way through open walls, both ends included; empty when there is none.
	/// </summary>
	public List<Vector2> FindShortestPath(Vector2 from, Vector2 to) {
		var path = new List<Vector2> ();
		if (GetNode (from) == null || GetNode (to) == null) {
			return path;
		}
		// Breadth first, remembering the cell each one was reached from.
		var cameFrom = new Dictionary<Vector2, Vector2> { { from, from } };
		var queue = new Queue<Vector2> ();
		queue.Enqueue (from);
		while (queue.Count > 0) {
			var cell = queue.Dequeue ();
			if (cell == to) {
				for (; cell != from; cell = cameFrom [cell]) {
					path.Insert (0, cell);
				}
				path.Insert (0, from);
				break;
			}
			foreach (var dir in GetNode (cell).GetLegalDirections ()) {
				if (!cameFrom.ContainsKey (cell + dir)) {
					cameFrom [cell + dir] = cell;
					queue.Enqueue (cell + dir);
				}
			}
		}
		return path;
	}
}
