/*
 * Sets the bar's x scale to 1.2 times the camera borders' width, multiplied by the countdown's
 * progress once it has started.
 */
using UnityEngine;

public class ProgressBar : MonoBehaviour {
	Vector3 origScale;
	
	void Start () {
		origScale = transform.localScale;
		origScale.x = BlackBoard.ScaleCameraToFit.borders.width * 1.2f;
		}
	
	void Update () {
		if(BlackBoard.CountDown.startTime > 0)
			transform.localScale = new Vector3(origScale.x * BlackBoard.CountDown.ProgressFactor, origScale.y, origScale.z);
		}
	}
