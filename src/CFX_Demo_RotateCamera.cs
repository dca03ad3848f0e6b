using UnityEngine;

/* Enables to automatically rotate the demo camera (If you are bored or you want to make a video =D) */
public class CFX_Demo_RotateCamera : MonoBehaviour {

    public Transform rotationCenter;
    /// <summary>
    /// Static, so one toggle pauses or resumes every rotating camera at once.
    /// </summary>
    public static bool rotating = true;
    public float speed = 30;

    // Update is called once per frame
    void Update() {
        if (rotating) {
            transform.RotateAround(rotationCenter.position, Vector3.up, speed * Time.deltaTime);
        }
    }
}
