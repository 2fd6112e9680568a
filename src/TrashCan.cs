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
        }

        // Checked on every collision, so onAllDisposed fires again on each later hit once the list
        // is empty.
        if(disposableItems.Count == 0)
            onAllDisposed?.Invoke();
    }
}
