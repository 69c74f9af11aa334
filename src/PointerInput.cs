/*
 * Turns mouse or touch drags into a virtual stick: relativePos, an offset from the player clamped
 * to arrowLength, drawn as an arrow. This object's transform sits at player plus offset and is
 * what PlayerMovement steers toward. The offset's length and the time since the last drag set
 * speedModifier.
 */
using UnityEngine;

public class PointerInput : MonoBehaviour {
	
	public AnimationCurve speedFade;
	/// <summary>
	/// Evaluates speedFade at the seconds since the last frame of dragging; inputReceived starts at
	/// -1.
	/// </summary>
	public float scaleModifier { get { return speedFade.Evaluate(Time.time - inputReceived); } }
	/// <summary>
	/// With arrowLength 2, an offset of length 1 and a curve value of 1, this gives 0.5.
	/// </summary>
	public float speedModifier { get { return Mathf.Clamp01(scaleModifier * relativePos.magnitude / arrowLength); } } 
	
	Vector3 mousePosCurrent;
	
	Vector3 relativePos = Vector3.zero;
	float inputReceived = -1;
	
	internal Transform _t;
	Rect borders { get { return BlackBoard.Labyrinth.borders; } }
	// the "neutral" position, where the pointer would be if the player isn't touching the screen
	Vector3 target { get { return BlackBoard.PlayerMovement.transform.position; } }
	public float arrowLength = 2;
	public float sensitivity = 2;
	
	internal Transform pointer;
	
	void Awake() {
		BlackBoard.PointerInput = this;
		_t = transform;
		}
		
	void Start () {
		pointer = GameObject.Find("Pointer").transform;
		}
	
	void LateUpdate () {
		if(Input.GetKeyDown(KeyCode.K)) {
			Destroy(gameObject);
			}
		
		// A new press only records the start point; later held frames add the scaled movement
		// since the previous frame.
		if(Input.GetMouseButtonDown(0)) {
			mousePosCurrent = GetInputPos();
			}
		else if(Input.GetMouseButton(0) && !BlackBoard.CountDown.finished) {
			inputReceived = Time.time;
			var mousePosDiff = GetInputPos() - mousePosCurrent;
			relativePos += mousePosDiff * sensitivity;
			// Keeps direction but caps length at arrowLength; a zero offset stays zero.
			relativePos = relativePos.normalized * Mathf.Clamp(relativePos.magnitude, 0, arrowLength);
			mousePosCurrent += mousePosDiff;
			}
		else if(BlackBoard.CountDown.finished) {
			// After the countdown, the offset shrinks by 10% per frame.
			relativePos *= 0.9f;
			}
		
		_t.position = target + relativePos - 5 * Vector3.forward;
		pointer.LookAt(pointer.position - Vector3.forward, relativePos);
		
		var scale = relativePos.magnitude * scaleModifier;
		// The arrow is half as wide as it is long.
		pointer.localScale = new Vector3(scale / 2, scale, pointer.localScale.z);
		}
	
	static Vector3 GetInputPos() {
		Vector3 touch = Input.touchCount > 1 ? (Vector3) Input.touches[0].position : Input.mousePosition;
		
		return Camera.main.ScreenToWorldPoint(touch);
		}
	
	internal void Reset() {
		relativePos = Vector3.zero;
		}
	
	}
