using UnityEngine;

/// <summary>
/// Picked up with Fire1 when looked at within reach and carried in front of the camera; Fire1 again
/// drops it there. wasHold stays set once it has been held.
/// </summary>
public class Item : MonoBehaviour
{
    public Rigidbody rb;
    public bool wasHold;

    [SerializeField] private Collider collider;
    [SerializeField] private float reach = 3f;
    [SerializeField] private float holdDistance = 1.5f;
    [SerializeField] private string interactText = "Pick up [Left Mouse]";
    // One item is carried at a time, and one press picks up or drops only one.
    private static Item held;
    private static int changedFrame;

    private void Start()
    {
        if (rb == null)
        {
            rb = GetComponent<Rigidbody>();
        }

        if (collider == null)
        {
            collider = GetComponent<Collider>();
        }
    }

    private void Update()
    {
        if (held == this)
        {
            Transform view = Player.Controller.playerCamera.transform;
            transform.position = view.position + view.forward * holdDistance;

            if (Input.GetButtonDown("Fire1") && changedFrame != Time.frameCount)
            {
                Drop();
            }
            return;
        }

        if (held == null && PlayerRaycast.Instance.DetectWithRaycast(collider, reach))
        {
            TextManager.Instance.ChangeText(interactText);

            if (Input.GetButtonDown("Fire1") && changedFrame != Time.frameCount)
            {
                PickUp();
            }
        }
    }

    private void PickUp()
    {
        held = this;
        changedFrame = Time.frameCount;
        wasHold = true;
        rb.isKinematic = true;
        collider.enabled = false;
    }

    private void Drop()
    {
        held = null;
        changedFrame = Time.frameCount;
        collider.enabled = true;
        rb.isKinematic = false;
    }
}
