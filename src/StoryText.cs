/*
 * Hands its Story array to StoryManager once, when activate becomes true (polled in Update) or
 * when ActivateText is called, optionally requesting a fade.
 */
using UnityEngine;

public class StoryText : MonoBehaviour
{
    public bool activate = false;
    [SerializeField] private bool fade = false;
    [Header("Text")]
    [SerializeField] private Story[] description;
    private bool stopUpdate = false;
    private StoryManager storyManager;
    void Start()
    {
        storyManager = FindObjectOfType<StoryManager>();
    }
    void Update()
    {
        if (stopUpdate || !storyManager)
            return;
        if (activate)
        {
            ActivateText();
        }
    }
    public void ActivateText()
    {
        if (fade)
        {
            storyManager.fade = true;
        }

        storyManager.ChooseText(description);
        activate = true;
        // Stops Update from starting the sequence again.
        stopUpdate = true;
    } 
    public void EndText()
    {
        storyManager.EndText();
    }
}
