/*
 * Destroys listed items that collide with it and plays a "Trash" sound. Once the last listed item
 * is removed, it invokes onAllDisposed; unlisted items are ignored.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
public class TrashCan : MonoBehaviour
{
    [SerializeField] private List<Item> disposableItems;

    [SerializeField] private UnityEvent onAllDisposed;
    void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.TryGetComponent<Item>(out var item) && disposableItems.Contains(item))
        {
            disposableItems.Remove(item);
            Destroy(item.gameObject);

            AudioManager.Instance.PlaySound("Trash");

            if(disposableItems.Count == 0)
                onAllDisposed?.Invoke();
        }
    }
}
