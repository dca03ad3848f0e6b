using UnityEngine;

public class FairyMeteorAddForceDemo : MonoBehaviour
{
	public int strength;

	public Vector3 direction;

	protected Rigidbody rgbd;

	/// <summary>
	/// Called only once when the component is initialized.
	/// </summary>
	public void Awake ()
	{
		rgbd = GetComponent<Rigidbody> ();
	}

	/// <summary>
	/// Called once before the first frame update.
	/// </summary>
	public void Start ()
	{
		// A single push at start; direction isn't normalized, so its length scales the force.
		rgbd.AddForce (direction * strength);
	}
		
}
