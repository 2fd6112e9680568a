/*
 * Pauses and resumes play by stopping time, player movement and the cursor lock and setting the
 * story pause flag, toggled by the Pause input. Only the first instance is kept as the static
 * Instance; later copies destroy themselves in Awake. Button handlers play a click sound before
 * acting.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseMenu : MonoBehaviour
{
    [Header("Pause")]
    public bool disablePause = false;
    public bool isPaused = false;

    [Header("UI")]
    public GameObject pauseMenu;

    public static PauseMenu Instance { get; private set; }

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
    }

    void Start()
    {
        if (isPaused)
            Pause();
        else
            Unpause();
    }
	
	void Update()
    {
        // disablePause only blocks pausing; an active pause can still be ended.
        if (Input.GetButtonDown("Pause"))
        {
            if (isPaused)
                Unpause();
            else if (!disablePause)
                Pause();
        }
	}

    public void Pause()
    {
        // During a cinematic the request is ignored and nothing changes.
        if (Cinematic.IsCinematicActive())
            return;

        isPaused = true;
        // Update still runs at timeScale 0, so the Pause input can still unpause.
        Time.timeScale = 0f;

        Player.StopMovement(true, this);
        Player.UnlockCursor(true, this);
        StoryManager.Instance.pause = true;

        pauseMenu.SetActive(true);
    }

    public void Unpause()
    {
        isPaused = false;
        Time.timeScale = 1f;

        Player.StopMovement(false, this);
        Player.UnlockCursor(false, this);
        StoryManager.Instance.pause = false;

        pauseMenu.SetActive(false);
    }

    public void Continue()
    {
        ButtonSound();
        Unpause();
    }

    /// <summary>
    /// Hides only the pause panel while the game stays paused; Return shows the panel again.
    /// </summary>
    public void OptionsMenu()
    {
        ButtonSound();
        pauseMenu.SetActive(false);
    }

    public void Return()
    {
        ButtonSound();
        pauseMenu.SetActive(true);
    }

    public void MainMenu()
    {
        ButtonSound();
        // Time, movement and the cursor are given back before the menu loads.
        Unpause();
        SceneManager.LoadScene("MainMenu");
    }

    public void QuitGame()
    {
        ButtonSound();
        Application.Quit();
    }

    void ButtonSound()
    {
        AudioManager.Instance.PlaySound("Button", 0f);
    }

    #region Debug

    public void UnlockMouse()
    {
        Cursor.lockState = CursorLockMode.None;
    }

    public void DisablePause(bool disable = true)
    {
        disablePause = disable;
    }

    #endregion
}
