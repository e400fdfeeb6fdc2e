using UnityEngine;

/// <summary>
/// Fades a see-through hole in the given materials when anything on Mask lies between this object
/// and the camera.
/// </summary>
public class seeThru : MonoBehaviour {

	public Material[] mats;
	public Camera Cam;
	public LayerMask Mask;
	public float appearSpeed = 2f;
	public float disappearSpeed = 2f;
	public float targetSize = 0.3f;
	private float currentSize;

	#region Properties

	public static int PosId = Shader.PropertyToID("_PlayerPos");
	public static int SizeId = Shader.PropertyToID("_size");

	#endregion

	// Update is called once per frame
	void Update () 
	{
		var dir = Cam.transform.position - transform.position;
        var ray = new Ray(transform.position, dir.normalized);

        // Casts from the object toward the camera, no farther than the camera; a hit means something
        // blocks the view.
        if (Physics.Raycast(ray, dir.magnitude, Mask))
        {
            // Lerp by deltaTime times speed eases toward the target, so the hole grows and shrinks
            // gradually rather than snapping.
            currentSize = Mathf.Lerp(currentSize, targetSize, Time.deltaTime * appearSpeed);
        }

        else
        {
            currentSize = Mathf.Lerp(currentSize, 0f, Time.deltaTime * disappearSpeed);
            
        }

        // Viewport coordinates run 0 to 1 across the screen, so shaders receive a screen-relative
        // position.
        var view = Cam.WorldToViewportPoint(transform.position);

        foreach (var mat in mats)
        {
            mat.SetFloat(SizeId, currentSize);
            mat.SetVector(PosId, view);
        }
    }
}
