/*
 * Sizes the orthographic camera from the labyrinth width and places it vertically from the
 * labyrinth height. It then stores a borders rectangle from those values for other scripts to read
 * via BlackBoard.
 */
using UnityEngine;

public class ScaleCameraToFit : MonoBehaviour {
	public Rect borders = new Rect(-3.5f, -3.5f, 7, 7);
	
	void Awake() {
		BlackBoard.ScaleCameraToFit = this;
		}
		
	void Start () {
		Fit();
		}
	
	public void Fit() {
		// A labyrinth width of 8 gives an orthographic size of 7.2.
		camera.orthographicSize = BlackBoard.Labyrinth.width * 1 - 0.8f;
		transform.position = Vector3.up * (BlackBoard.Labyrinth.height * 0.5f - camera.orthographicSize + 0.1f) - Vector3.forward * 20; 
	
		float borderY = camera.orthographicSize;
		float borderX = borderY * 16/9 + 1;
		
		Vector3 p = transform.position;
	
		borders.yMin = p.y - borderX/2;
		borders.xMin = p.x - borderY/2;
		borders.width = borderY;
		borders.height = borderX;
		}
	}
