using UnityEngine;

/// <summary>
/// Keeps the object parallel to the camera's view direction rather than pointing at the camera
/// position.
/// </summary>
public class bilBoard : MonoBehaviour {

	public Transform Cam;

	// Update is called once per frame
	void LateUpdate () 
	{
		// Runs in LateUpdate so the camera has already moved this frame.
		transform.LookAt(transform.position + Cam.forward);
	}
}
