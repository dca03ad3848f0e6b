using UnityEngine;

public class Spin : MonoBehaviour {

	public float turnDegPerSec=360;
	public Vector3 localAxis;
	
	protected float turnDegPerFrame;
	
	public void Start () {
		// Degrees for this frame; Update converts again from each frame's delta time.
		turnDegPerFrame = turnDegPerSec*Time.deltaTime;
	}
	
	public void Update () {
		turnDegPerFrame = turnDegPerSec*Time.deltaTime;
		transform.Rotate (localAxis, turnDegPerFrame);
	}
}
