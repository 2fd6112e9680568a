/*
 * Makes an object a readable note. Each frame it checks whether the player's ray hits the note's
 * collider within 3 units, shows interactText as the prompt, and on Fire1 hands description to the
 * scene's NoteManager for display.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// The descriptionText shown on-screen comes from here.
/// </summary>
public class Note : MonoBehaviour
{
    [Header("Text")]
    [TextArea(5, 20)]
    [SerializeField] private string description;

    [Header("Interact Text")]
    [SerializeField] private string interactText = "Read [Left Mouse]";

    [Space(30)]
    [SerializeField] private Collider collider;
    private bool inReach;

    private NoteManager noteManager;

    private void Start()
    {
        if (collider == null)
        {
            collider = GetComponent<Collider>();
        }

        // Takes the first NoteManager found, so the scene should hold one.
        noteManager = FindObjectOfType<NoteManager>();
    }

    private void Update() 
    {
        inReach = PlayerRaycast.Instance.DetectWithRaycast(collider, 3f);

        if (inReach)
        {
            TextManager.Instance.ChangeText(interactText);
        }

        if (inReach && Input.GetButtonDown("Fire1"))
        {
            ActivateText();
        }
    }

    public void ActivateText()
    {
        noteManager.ChooseText(description);
    }
}
