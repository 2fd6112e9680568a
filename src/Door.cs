/*
 * Turns the object between the rotation it had at Start and that rotation turned openAngle degrees
 * about its own up axis. Update shows the prompt and reacts to Fire1 on each frame PlayerRaycast
 * reports the collider within reach. OpenDoor and CloseDoor set isOpen at once. Each turn stops
 * the one running and starts from the current rotation, so a reversal mid-swing continues
 * smoothly.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Swings open or closed; the player toggles it with Fire1 when looking at it within reach, unless
/// it is locked. OpenDoor and CloseDoor turn it whatever locked says.
/// </summary>
public class Door : MonoBehaviour
{
    public bool isOpen;
    public bool locked;

    [SerializeField] private Collider collider;
    [SerializeField] private float openAngle = 90f;
    [SerializeField] private float reach = 3f;
    [SerializeField] private float duration = 1f;
    [SerializeField] private string interactText = "Open/Close [Left Mouse]";

    private Quaternion closedRotation;
    private Coroutine turning;

    private void Start()
    {
        if (collider == null)
        {
            collider = GetComponent<Collider>();
        }

        closedRotation = transform.rotation;
    }

    private void Update()
    {
        if (locked || !PlayerRaycast.Instance.DetectWithRaycast(collider, reach))
        {
            return;
        }

        TextManager.Instance.ChangeText(interactText);

        if (Input.GetButtonDown("Fire1"))
        {
            if (isOpen)
            {
                CloseDoor(duration);
            }
            else
            {
                OpenDoor(duration);
            }
        }
    }

    public void OpenDoor(float duration)
    {
        isOpen = true;
        // The target is relative to the closed pose, so opening twice still ends at the closed
        // pose turned 90 degrees by default, not 180.
        Turn(closedRotation * Quaternion.Euler(0f, openAngle, 0f), duration);
    }

    public void CloseDoor(float duration)
    {
        isOpen = false;
        Turn(closedRotation, duration);
    }

    private void Turn(Quaternion target, float duration)
    {
        if (turning != null)
        {
            StopCoroutine(turning);
        }

        turning = StartCoroutine(TurnDoor(target, duration));
    }

    private IEnumerator TurnDoor(Quaternion target, float duration)
    {
        Quaternion start = transform.rotation;
        float time = 0f;

        while (time < duration)
        {
            time += Time.deltaTime;
            // With duration 1 at 60 fps, each frame adds about 1/60 of the way; Slerp clamps the
            // fraction, so the last step lands on the target.
            transform.rotation = Quaternion.Slerp(start, target, time / duration);
            yield return null;
        }
    }
}
