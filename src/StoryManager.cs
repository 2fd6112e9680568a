/*
 * Runs a dialogue sequence from an array of Story entries. ChooseText queues the entries, unlocks
 * the cursor and freezes player movement, optionally waits for a screen fade, then calls NextText.
 * Each NextText fires the event of the entry being left, dequeues the next one, types its text
 * character by character with a looped sound, and may turn the camera, player or a speaker toward
 * a target. When the queue is empty, EndText hides the canvas, restores player control and fades
 * back. Each step calls StopAllCoroutines, which cancels the previous entry's typing and turning
 * coroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;

/// <summary>
/// One dialogue entry; its name is shown as the speaker and is also used as the looped sound name
/// while its text is typed.
/// </summary>
[Serializable]
public class Story
{
    [Header("Text")]
    public string name;
    [TextArea(5, 20)]
    public string text;
    public UnityEvent unityEvent;
    public Transform lookAt;
    public Transform lookAtPlayer;
}
public class StoryManager : MonoBehaviour
{
    // SINGLETON
    public static StoryManager Instance { get; private set; }
    /// <summary>
    /// While true, Update calls Player.StopMovement every frame; ChooseText sets it and EndText
    /// clears it.
    /// </summary>
    public bool usingStory;
    /// <summary>
    /// Set by callers before ChooseText; EndText resets it to false, so it covers a single
    /// sequence.
    /// </summary>
    public bool fade;
    public bool pause;
    /// <summary>
    /// When true, PressButton is ignored until WriteText has typed the whole entry.
    /// </summary>
    [SerializeField] private bool continueAfterTextFinished = false;
    [SerializeField] private float lookAtSharpness = 5;
    /// <summary>
    /// Seconds waited between characters in WriteText.
    /// </summary>
    [SerializeField] private float textVelocity = 0.005f;
    [Header("UI")]
    [SerializeField] private Canvas canvas;
    [SerializeField] private TMP_Text name, description;
    [Space(15)]
    [SerializeField] private Button continueButton;
    [SerializeField] private Button skipButton;
    [Header("Text")]
    [SerializeField] private Story[] descriptionText;
    [Header("Audio")]
    [SerializeField] private string continueSound;
    /// <summary>
    /// Looped while typing entries whose name is empty.
    /// </summary>
    [SerializeField] private string dialogueSound;
    /// <summary>
    /// ChooseText appends without clearing, so entries still queued stay ahead of the new ones.
    /// </summary>
    private Queue<Story> descriptionQueue = new Queue<Story>();
    /// <summary>
    /// The entry on screen; its event fires when it is left, and it is null between sequences.
    /// </summary>
    private Story currentStory;
    private bool canContinue = true;

    private FadeScreen fadeScreen;
    private void Awake()
    {
        // Keeps the first instance and destroys any later duplicate object.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }
    private void Start()
    {
        StopAllCoroutines();

        name.text = "";
        description.text = "";

        canvas.enabled = false;

        // Used only to read fadeSpeed for the delay in ChooseText.
        fadeScreen = FindObjectOfType<FadeScreen>();

        continueButton.onClick.AddListener(PressButton);
        if (skipButton != null)
            skipButton.onClick.AddListener(SkipText);
    }
    void Update()
    {
        if (usingStory)
        {
            Player.StopMovement(true, this);
        }
    }
    public void ChooseText(Story[] newDescription)
    {
        descriptionText = newDescription;

        usingStory = true;
        Player.UnlockCursor(true, this);

        foreach (var item in descriptionText)
            descriptionQueue.Enqueue(item);

        // The first entry waits fadeSpeed seconds, so it appears after the screen has gone black.
        if (fade)
        {
            FadeScreen.FadeToBlack();
            StartCoroutine(FadeWait(fadeScreen.fadeSpeed));
        }
        else NextText();
    }
    /// <summary>
    /// Counts down by frame time; for example, with a duration of 1 at 60 frames per second,
    /// NextText runs after about 60 frames.
    /// </summary>
    private IEnumerator FadeWait(float duration)
    {
        float time = duration;
        while (time > 0)
        {
            time -= Time.deltaTime;
            yield return null;
        } 
        NextText();
    }
    public void PressButton()
    {
        if (pause || Cinematic.IsCinematicActive() || (continueAfterTextFinished && !canContinue)) return;

        AudioManager.Instance.PlaySound(continueSound);
        NextText();
    }
    /// <summary>
    /// Fires the current entry's event and the events of all queued entries except the last. For
    /// example, with A on screen and B and C queued, it fires A and B, sets currentStory to C, and
    /// EndText fires C.
    /// </summary>
    public void SkipText()
    {
        StopAllCoroutines();

        while (descriptionQueue.Count > 0)
        {
            if (currentStory != null)
                currentStory.unityEvent?.Invoke();
            currentStory = descriptionQueue.Dequeue();
        }
        EndText();
    }
    private void NextText()
    {
        canvas.enabled = true;

        if (currentStory != null)
        {
            currentStory.unityEvent?.Invoke();
            AudioManager.Instance.StopSound(currentStory.name, this);
        }
        else AudioManager.Instance.StopSound(dialogueSound, this);

        StopAllCoroutines();

        name.text = "";
        description.text = "";

        // Blocks PressButton until WriteText sets this back at the end of the typing.
        if (continueAfterTextFinished)
            canContinue = false;

        if (descriptionQueue.Count <= 0)
        {
            // Its event has fired above, so EndText must not fire it again.
            currentStory = null;
            EndText();
            return;
        }

        currentStory = descriptionQueue.Dequeue();

        // Both turns may run at once; the next NextText or EndText stops them.
        if (currentStory.lookAt != null)
        {
            StartCoroutine(LookAt(currentStory.lookAt.position, lookAtSharpness));
        }
        if(currentStory.lookAtPlayer != null)
        {
            StartCoroutine(LookAtPlayer(currentStory.lookAtPlayer, lookAtSharpness));
        }

        name.text = currentStory.name;
        StartCoroutine(WriteText(currentStory.text, textVelocity));
    }
    /// <summary>
    /// Also reachable from outside, for example through StoryText.EndText, which ends the sequence
    /// while the entry's event still fires.
    /// </summary>
    public void EndText()
    {
        if (currentStory != null)
        {
            currentStory.unityEvent?.Invoke();
            AudioManager.Instance.StopSound(currentStory.name, this);
        }
        else AudioManager.Instance.StopSound(dialogueSound, this);
        currentStory = null;

        StopAllCoroutines();

        name.text = "";
        description.text = "";

        canvas.enabled = false;

        usingStory = false;

        Player.UnlockCursor(false, this);
        Player.StopMovement(false, this);

        Debug.Log("Dialogue ended.");
        if (fade)
        {
            FadeScreen.FadeToClear();
        }
        // Clearing the flag here means each later sequence must set fade again.
        fade = false;
    }

    // CORUTINAS //
    private IEnumerator WriteText(string textToWrite, float duration = 0.001f)
    {
        // An empty name falls back to dialogueSound, so the same sound name is used to stop the
        // sound after typing.
        if (currentStory.name == string.Empty)
            AudioManager.Instance.PlaySoundLooped(dialogueSound, this);
        else AudioManager.Instance.PlaySoundLooped(currentStory.name, this);

        foreach (char c in textToWrite)
        {
            description.text += c;
            yield return new WaitForSeconds(duration);
        }

        if (continueAfterTextFinished)
            canContinue = true;

        if (currentStory.name == string.Empty)
            AudioManager.Instance.StopSound(dialogueSound, this);
        else AudioManager.Instance.StopSound(currentStory.name, this);
    }
    /// <summary>
    /// Turns the camera's pitch and the player body's yaw toward position, easing by speed times
    /// frame time, until the camera rotation matches the target.
    /// </summary>
    private IEnumerator LookAt(Vector3 position, float speed)
    {
        var point = Player.Controller.playerCamera.transform;
        var player = Player.Controller.transform;

        Quaternion targetRotation = Quaternion.LookRotation(position - point.position);
        Vector3 targetAngles = Vector3.zero;
        while (point.rotation != targetRotation)
        {
            targetRotation = Quaternion.LookRotation(position - point.position);
            targetAngles = targetRotation.eulerAngles;
            // The camera takes only the target pitch and the body only the target yaw, so the view
            // is not rolled or tilted sideways.
            Vector3 look = new Vector3(targetAngles.x, point.rotation.eulerAngles.y, point.rotation.eulerAngles.z);
            Vector3 lookPlayer = new Vector3(player.rotation.eulerAngles.x, targetAngles.y, player.rotation.eulerAngles.z);

            point.rotation = Quaternion.Slerp(point.rotation, Quaternion.Euler(look), speed * Time.deltaTime);
            player.rotation = Quaternion.Slerp(player.rotation, Quaternion.Euler(lookPlayer), speed * Time.deltaTime );
            yield return null;
        }
    }
    /// <summary>
    /// Turns the given transform's yaw toward the player; the target rotation is computed once,
    /// before the loop.
    /// </summary>
    private IEnumerator LookAtPlayer(Transform point, float speed)
    {
        var player = Player.Controller.transform;
        Quaternion targetRotation = Quaternion.LookRotation(player.position - point.position);
        Vector3 look = new Vector3(point.eulerAngles.x, targetRotation.eulerAngles.y,point.eulerAngles.z);
        while (point.rotation != targetRotation)
        {
            look = new Vector3(point.eulerAngles.x, targetRotation.eulerAngles.y, point.eulerAngles.z);
            point.rotation = Quaternion.Slerp(point.rotation, Quaternion.Euler(look), speed * Time.deltaTime);
            yield return null;
        }
    }
}
