using UnityEngine;

/// <summary>
/// Tells whether the player camera looks at a collider or has it in view.
/// </summary>
public class PlayerRaycast : MonoBehaviour
{
    public static PlayerRaycast Instance { get; private set; }

    [SerializeField] private Camera playerCamera;

    private void Awake()
    {
        Instance = this;

        if (playerCamera == null)
        {
            playerCamera = GetComponent<Camera>();
        }
    }

    /// <summary>
    /// True when the camera's forward ray hits this collider first, within the distance.
    /// </summary>
    public bool DetectWithRaycast(Collider collider, float distance)
    {
        return Physics.Raycast(new Ray(transform.position, transform.forward), out RaycastHit hit, distance) && hit.collider == collider;
    }

    /// <summary>
    /// True when the collider lies inside the camera's view within the distance, seen or hidden.
    /// </summary>
    public bool DetectWithCameraFrustum(Collider collider, float distance)
    {
        Vector3 point = playerCamera.WorldToViewportPoint(collider.transform.position);
        return point.z > 0f && point.z <= distance && point.x >= 0f && point.x <= 1f && point.y >= 0f && point.y <= 1f;
    }
}
