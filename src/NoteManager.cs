/*
 * Displays note text on a canvas and holds the player still while it is open. ChooseText sets the
 * text, shows the canvas, frees the cursor, stops movement and disables every Note, so none can
 * prompt or reopen while one is being read. ExitButton undoes each of those steps.
 */
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

/// <summary>
/// Here lies all text to be shown on Notes.
/// </summary>
public class NoteManager : MonoBehaviour
{
    public bool usingNote;
    [Header("UI")]
    [SerializeField] private Canvas canvas;
    [SerializeField] private TMP_Text description;

    [Header("Text")]
    [SerializeField][TextArea(15, 20)] private string descriptionText;

    [Header("Audio")]
    [SerializeField] private string openNoteSound = "Note";

    private void Start()
    {
        canvas.enabled = false;
        description.text = "";
    }

    private void Update()
    {
        if (usingNote)
        {
            // Re-applies the unlocked cursor every frame while a note is open.
            Cursor.lockState = CursorLockMode.None;
        }
    }

    public void ChooseText(string newDescription)
    {
        usingNote = true;
        canvas.enabled = true;
        descriptionText = newDescription;
        description.text = descriptionText;

        Player.UnlockCursor(true, this);

        Player.StopMovement(true, this);
        AudioManager.Instance.PlaySound(openNoteSound);

        foreach (Note note in FindObjectsOfType<Note>())
        {
            note.enabled = false;
        }
    }

    public void ExitButton()
    {
        canvas.enabled = false;
        // Clears both the stored text and the shown text, so nothing from the last note remains.
        descriptionText = "";
        description.text = "";

        Player.StopMovement(false, this);
        AudioManager.Instance.PlaySound(openNoteSound);

        usingNote = false;

        Player.UnlockCursor(false, this);

        foreach (Note note in FindObjectsOfType<Note>())
        {
            note.enabled = true;
        }
    }
}
