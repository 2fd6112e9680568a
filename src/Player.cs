using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves with the Horizontal/Vertical axes and looks with the mouse. Movement stops while any source
/// holds it and the cursor is free while any source asks; each source releases only its own claim.
/// </summary>
public class Player : MonoBehaviour
{
    public static Player Controller { get; private set; }

    private static HashSet<Object> movementStoppers = new HashSet<Object>();
    private static HashSet<Object> cursorUnlockers = new HashSet<Object>();

    public Camera playerCamera;
    public float mouseSensitivity = 2f;
    [SerializeField] private float speed = 3f;

    private void Awake()
    {
        // A new scene's player starts with no claims left from the last one.
        Controller = this;
        movementStoppers.Clear();
        cursorUnlockers.Clear();
        UnlockCursor(false, this);

        mouseSensitivity = PlayerPrefs.GetFloat("Sensitivity", mouseSensitivity);
    }

    private void Update()
    {
        if (movementStoppers.Count > 0)
        {
            return;
        }

        transform.rotation = transform.rotation * Quaternion.Euler(0f, Input.GetAxis("Mouse X") * mouseSensitivity, 0f);

        float pitch = playerCamera.transform.localEulerAngles.x;
        if (pitch > 180f)
        {
            pitch -= 360f;
        }
        pitch = Mathf.Clamp(pitch - Input.GetAxis("Mouse Y") * mouseSensitivity, -90f, 90f);
        playerCamera.transform.localRotation = Quaternion.Euler(pitch, 0f, 0f);

        Vector3 move = transform.right * Input.GetAxis("Horizontal") + transform.forward * Input.GetAxis("Vertical");
        transform.position = transform.position + move * speed * Time.deltaTime;
    }

    public static void StopMovement(bool stop, Object source)
    {
        if (stop)
        {
            movementStoppers.Add(source);
        }
        else
        {
            movementStoppers.Remove(source);
        }
    }

    public static void UnlockCursor(bool unlock, Object source)
    {
        if (unlock)
        {
            cursorUnlockers.Add(source);
        }
        else
        {
            cursorUnlockers.Remove(source);
        }

        Cursor.lockState = cursorUnlockers.Count > 0 ? CursorLockMode.None : CursorLockMode.Locked;
    }
}
