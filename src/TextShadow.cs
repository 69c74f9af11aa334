/*
 * ScoreScaler grows its object by maxSize times the growth curve, evaluated at the time since the
 * countdown finished. ShadowScript copies its parent TextMesh text in LateUpdate, so it matches
 * text set during Update.
 */
using UnityEngine;

public class ScoreScaler : MonoBehaviour {
	
	public AnimationCurve growth;
	public float maxSize = 8;
	Vector2 origSize;
	
	void Start () {
		origSize = transform.localScale;
		}
	
	void Update () {
		if(BlackBoard.CountDown.finished)
		transform.localScale = origSize * maxSize * growth.Evaluate(Time.time - BlackBoard.CountDown.FinishTime);
		}
	}
public class ShadowScript : MonoBehaviour {
	TextMesh parent;
	TextMesh self;
	
	void Start () {
		parent = (TextMesh) transform.parent.GetComponent("TextMesh");
		self = (TextMesh) GetComponent("TextMesh");
		}
	
	void LateUpdate () {
		self.text = parent.text;
		}
	}
