/*
 * Visual cell of the maze whose four child wall objects mirror the LabyrinthWalls data that the
 * Labyrinth holds for its grid position. Setup must run first to place and name the node. Start
 * then syncs wall visibility and destroys the left and down walls of cells outside the first
 * column or row, leaving the neighbour's right or up wall to draw that shared edge. Walls are
 * found lazily by child name.
 */
using UnityEngine;

public class LabyrinthNode : MonoBehaviour
{
	private Vector2 pos;
	private GameObject _upWall;
	private GameObject _downWall;
	private GameObject _leftWall;
	private GameObject _rightWall;

	public LabyrinthWalls walls {
		get {
			return BlackBoard.Labyrinth.GetNode (pos);
		}
	}

	private GameObject UpWall {
		get {
			if (_upWall == null) {
				_upWall = transform.Find ("up").gameObject;
			}
			return _upWall;
		}
	}

	private GameObject DownWall {
		get {
			if (_downWall == null) {
				_downWall = transform.Find ("down").gameObject;
			}
			return _downWall;
		}
	}

	private GameObject LeftWall {
		get {
			if (_leftWall == null) {
				_leftWall = transform.Find ("left").gameObject;
			}
			return _leftWall;
		}
	}

	private GameObject RightWall {
		get {
			if (_rightWall == null) {
				_rightWall = transform.Find ("right").gameObject;
			}
			return _rightWall;
		}
	}

	public void Setup(Vector2 pos, Labyrinth lab = null) {
		if (lab == null) lab = BlackBoard.Labyrinth;
		this.pos = pos;
		transform.parent = lab.transform;
		// Names follow the grid position, e.g. pos (3,0) gives "Node 3,0".
		name = "Node " + pos.x.ToString ("0") + "," + pos.y.ToString ("0");
		gameObject.transform.localPosition = BlackBoard.Labyrinth.GetWorldPos (pos);
		UpdateZDimensions ();
	}

	private void Start()
	{
		UpdateWalls ();
		if (pos.x != 0 && LeftWall != null) { //removes duplicate left walls
			Destroy(LeftWall);
		}
		if (pos.y != 0 && DownWall != null) { //...and down walls
			Destroy(DownWall);
		}
	}

	public void UpdateWalls() {
		if (UpWall == null || walls == null) return;
		if (pos.x == 0) LeftWall.SetActive(walls.leftWall);
		if (pos.y == 0) DownWall.SetActive(walls.downWall);
		UpWall.SetActive(walls.upWall);
		RightWall.SetActive(walls.rightWall);
		GetComponentInChildren<TextMesh>().text = walls.number.ToString ();
		if (walls.mark) {
			GetComponentInChildren<TextMesh>().color = Color.red;
		}
	}

	private void UpdateZDimensions() {
		// Vector3.forward is (0,0,1), so each wall ends one unit lower on Z than AddZDimension
		// gives. Only edge cells adjust left or down walls.
		if (pos.x == 0) LeftWall.transform.position = (Labyrinth.AddZDimension (LeftWall.transform.position) - Vector3.forward);
		if (pos.y == 0) DownWall.transform.position = (Labyrinth.AddZDimension (DownWall.transform.position) - Vector3.forward);
		UpWall.transform.position = (Labyrinth.AddZDimension (UpWall.transform.position) - Vector3.forward);
		RightWall.transform.position = (Labyrinth.AddZDimension (RightWall.transform.position) - Vector3.forward);
	}
}
