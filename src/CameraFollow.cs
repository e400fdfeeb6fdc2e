/*
 * Keeps this object at a fixed offset from a target. Start snaps it there at once, and LateUpdate
 * then eases toward the target each frame with SmoothDamp, after the target has moved.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    [Header("Follow Settings")]
    public Transform target; 
    public Vector3 offset;
    public float smoothTime = 0.1f;
    
    /// <summary>
    /// SmoothDamp's running velocity. It must persist between frames, because resetting it would
    /// restart the easing from rest.
    /// </summary>
    private Vector3 velocity = Vector3.zero;

    void Start()
    {
        if (target != null)
        {
            transform.position = target.position + offset;
        }
    }

    void LateUpdate()
    {
        if (target == null) return;

        Vector3 targetPosition = target.position + offset;

        transform.position = Vector3.SmoothDamp(transform.position, targetPosition, ref velocity, smoothTime);
        
    }
}
