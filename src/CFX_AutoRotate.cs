using UnityEngine;

/* This script automatically rotates the attached game object on each axis */
public class CFX_AutoRotate : MonoBehaviour {

    public Space space = Space.Self;
    public Vector3 rotation;

    // Update is called once per frame
    void Update() {
        // Rotation holds degrees per second for each axis.
        transform.Rotate(rotation * Time.deltaTime, space);
    }
}
