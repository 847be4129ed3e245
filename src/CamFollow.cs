/*
 * Makes this transform trail a target every LateUpdate, easing toward the target's position plus
 * an offset and optionally turning toward the target's rotation.
 */
using UnityEngine;

public class CamFollow : MonoBehaviour
{
    [SerializeField]
    private Transform target;

    [SerializeField]
    private Vector3 offset = new Vector3(0, 5, -10);

    [SerializeField]
    [Range(0.01f, 1f)]
    private float smoothTime = 0.25f;

    [SerializeField]
    [Range(0.1f, 20f)]
    private float rotationSpeed = 5f;

    [SerializeField]
    private bool followRotation = false;

    /// <summary>
    /// Holds SmoothDamp's current speed between frames, so the easing continues smoothly.
    /// </summary>
    private Vector3 velocity = Vector3.zero;

    void Start()
    {
        // A zero offset is replaced by the current distance to the target, so the camera keeps its
        // layout from the scene.
        if (target != null && offset == Vector3.zero)
        {
            offset = transform.position - target.position;
        }
    }

    /// <summary>
    /// LateUpdate runs after every Update, so the target has already moved this frame.
    /// </summary>
    void LateUpdate()
    {
        if (target == null)
            return;

        //Wanted position in the target
        Vector3 targetPosition = target.position + offset;

        transform.position = Vector3.SmoothDamp(
            transform.position,
            targetPosition,
            ref velocity,
            smoothTime
        );

        //Rotation
        if (followRotation)
        {
            // The factor is rotationSpeed times frame time, for example 5 × 0.02 s = 0.1 per
            // frame. Slerp clamps it to 0..1.
            transform.rotation = Quaternion.Slerp(
                transform.rotation,
                target.rotation,
                rotationSpeed * Time.deltaTime
            );
        }
    }
}
