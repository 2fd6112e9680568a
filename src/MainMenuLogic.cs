/*
 * Runs a main menu that switches panels by toggling Canvas.enabled and then starts the game scene.
 * Start caches the Canvas of each panel GameObject and hides the optional options, about and
 * loading panels. It also clears leftover DontDestroyOnLoad objects, keeping those that have an
 * AudioManager, and wires the buttons. Options and About hide the main canvas and show the return
 * button, and Return reverses that. Continue and New Game both load sceneName, but New Game first
 * sets CurrentDay to 0.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainMenuLogic : MonoBehaviour
{
    [Header("Canvas")]
    public GameObject mainMenu;
    public GameObject optionsMenu;
    public GameObject aboutMenu;
    public GameObject loadingMenu;

    [Header("Buttons")]
    public Button continueButton;
    public Button newGameButton;
    public Button optionsButton;
    public Button aboutButton;
    public Button quitButton;
    public Button returnButton;

    [Header("Scene Management")]
    public string sceneName;

    /// <summary>
    /// These stay null when the matching panel GameObject is unassigned, which is why most uses are
    /// guarded; main is read unguarded, so mainMenu must be set.
    /// </summary>
    private Canvas main;
    private Canvas options;
    private Canvas about;
    private Canvas loading;

    private void Start()
    {
        Cursor.lockState = CursorLockMode.None;

        main = mainMenu.GetComponent<Canvas>();
        if (optionsMenu != null)
        {
            options = optionsMenu.GetComponent<Canvas>();
        }
        if (aboutMenu != null)
        {
            about = aboutMenu.GetComponent<Canvas>();
        }
        if (loadingMenu != null)
        {
            loading = loadingMenu.GetComponent<Canvas>();
        }

        if (options != null)
        {
            options.enabled = false;
        }
        if (about != null)
        {
            about.enabled = false;
        }
        if (loading != null)
        {
            loading.enabled = false;
        }

        // Objects kept across scene loads report the scene name DontDestroyOnLoad, so coming back
        // to the menu removes them, except any object that has an AudioManager.
        foreach (GameObject g in Object.FindObjectsOfType<GameObject>())
        {
            if (g.scene.name == "DontDestroyOnLoad" && g.GetComponent<AudioManager>() == null)
            {
                Destroy(g);
            }
        }

        // GetInt returns 0 for a missing key, so a first run hides Continue in the same way as a
        // save whose day was reset.
        if (PlayerPrefs.GetInt("CurrentDay") == 0)
        {
            continueButton?.gameObject.SetActive(false);
        }

        continueButton?.onClick.AddListener(ContinueButton);
        newGameButton?.onClick.AddListener(NewGameButton);
        // Wired only when an options canvas exists, because OptionsButton enables options without
        // a null check.
        if (options != null)
        {
            optionsButton?.onClick.AddListener(OptionsButton);
        }
        aboutButton?.onClick.AddListener(AboutButton);
        quitButton?.onClick.AddListener(QuitGame);
        returnButton?.onClick.AddListener(ReturnButton);

        // The return button is visible only while a sub-panel is open.
        returnButton?.gameObject.SetActive(false);
    }

    public void ContinueButton()
    {
        AudioManager.Instance.PlaySound("Button", 0);

        main.enabled = false;
        if (loading != null)
        { 
            loading.enabled = true;
        }

        SceneManager.LoadScene(sceneName);
    }

    public void NewGameButton()
    {
        AudioManager.Instance.PlaySound("Button", 0);

        main.enabled = false;
        if (loading != null)
        {
            loading.enabled = true;
        }

        // Continue keeps the stored day; New Game zeroes it before the scene loads.
        PlayerPrefs.SetInt("CurrentDay", 0);

        SceneManager.LoadScene(sceneName);
    }

    public void OptionsButton()
    {
        AudioManager.Instance.PlaySound("Button", 0);

        main.enabled = false;
        options.enabled = true;

        returnButton?.gameObject.SetActive(true);
    }

    public void AboutButton()
    {
        AudioManager.Instance.PlaySound("Button", 0);

        main.enabled = false;
        about.enabled = true;

        returnButton?.gameObject.SetActive(true);
    }

    public void QuitGame()
    {
        AudioManager.Instance.PlaySound("Button", 0);

        Application.Quit();
    }

    public void ReturnButton()
    {
        AudioManager.Instance.PlaySound("Button", 0);

        // Either sub-panel may be absent, so each is checked before it is hidden.
        if (options != null)
        {
            options.enabled = false;
        }
        if (about != null)
        {
            about.enabled = false;
        }

        main.enabled = true;

        returnButton?.gameObject.SetActive(false);
    }
}
