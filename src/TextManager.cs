using UnityEngine;
using TMPro;

/// <summary>
/// Shows the interaction prompt; a caller asks for it each frame, and it clears itself on a frame
/// when nobody asked.
/// </summary>
public class TextManager : MonoBehaviour
{
    public static TextManager Instance { get; private set; }

    [SerializeField] private TMP_Text text;
    private bool asked;

    private void Awake()
    {
        Instance = this;
    }

    private void LateUpdate()
    {
        if (!asked)
        {
            text.text = "";
        }

        asked = false;
    }

    public void ChangeText(string newText)
    {
        text.text = newText;
        asked = true;
    }
}
