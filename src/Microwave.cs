/*
 * Cooks the items in cookableItems one by one. A listed item that hits the microwave while its
 * door is open, and is not already kinematic, is frozen and removed from the list. A coroutine
 * then sets it on the plate and spins it for cookTime seconds, with the light on and the door
 * closed and locked, before releasing it. When a cook ends with the list empty, onAllItemsCooked
 * fires.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Microwave : MonoBehaviour
{
    [SerializeField] private List<Item> cookableItems = new();
    [Space(15)]

    [SerializeField] private float cookTime = 20f;
    
    [SerializeField] private float rotationSpeed = 1f;

    [SerializeField] private Transform plateTransform;

    [SerializeField] private Light light;

    [SerializeField] private Door microwaveDoor;
    [Space(15)]
    
    [SerializeField] private UnityEvent onAllItemsCooked;

    private void Start()
    {
        light.enabled = false;
    }

    private void OnCollisionEnter(Collision other)
    {
        // The kinematic check skips an item that is already being cooked, since taking it in makes
        // it kinematic.
        if (microwaveDoor.isOpen && other.gameObject.TryGetComponent(out Item item) && !item.rb.isKinematic)
        {
            if (cookableItems.Contains(item))
            {
                item.rb.isKinematic = true;
                StartCoroutine(MicrowaveAnimation(item));

                // Removing the item at once means a second collision cannot start another cook of
                // the same item.
                cookableItems.Remove(item);
            }
        }
    }

    private IEnumerator MicrowaveAnimation(Item item)
    {
        AudioManager.Instance.PlaySoundLooped("Microwave", this, transform.position, 5f);

        light.enabled = true;
        microwaveDoor.CloseDoor(1.5f);
        microwaveDoor.locked = true;
        item.enabled = false;
        item.transform.position = plateTransform.position;
        item.transform.rotation = plateTransform.rotation;

        float time = cookTime;

        while (time > 0)
        {
            time -= Time.deltaTime;
            // Spins the item around Y by rotationSpeed degrees per second; with the defaults of 1
            // and 20 seconds it turns about 20 degrees in all.
            Vector3 rotation = new Vector3(item.transform.eulerAngles.x, item.transform.eulerAngles.y + rotationSpeed * Time.deltaTime,
                item.transform.eulerAngles.z);
            item.transform.rotation = Quaternion.Euler(rotation);
            yield return null;
        }

        light.enabled = false;

        item.rb.isKinematic = false;
        item.enabled = true;
        microwaveDoor.OpenDoor(1.5f);
        microwaveDoor.locked = false;

        AudioManager.Instance.StopSound("Microwave", this);

        // The empty-list check runs after the item is released, so the event comes at the end of
        // the last cook.
        if (cookableItems.Count == 0)
        {
            onAllItemsCooked?.Invoke();
        }
    }
}
