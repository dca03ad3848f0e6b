using UnityEngine;

public class Spin : MonoBehaviour {

	public float turnDegPerSec=360;
	public Vector3 localAxis;
	
	protected float turnDegPerFrame;
	
	public void Start () {
		// Converted once, from the first frame's delta time, into degrees per frame.
		turnDegPerFrame = turnDegPerSec*Time.deltaTime;
	}
	
	public void Update () {
		transform.Rotate (localAxis, turnDegPerFrame);
	}
}
