/*
 * Keeps audio, video and control settings in PlayerPrefs and applies them to the audio mixer,
 * quality level, screen, frame rate and player mouse sensitivity. Each setting is a property: its
 * getter reads PlayerPrefs, and its setter updates the backing field, the matching widget, the
 * stored key and the engine in one step. Widget callbacks and startup loading therefore share one
 * path. Start writes defaults on the first run, wires the widget listeners, then reapplies every
 * stored value.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using TMPro;

public class OptionsMenu : MonoBehaviour
{
    [Header("Audio")]
    [SerializeField]
    private GameObject audio;
    [SerializeField]
    private Button audioButton;
    [Space(15)]
    public AudioMixer mainMixer;
    public Slider masterSlider;
    public Slider musicSlider;
    public Slider soundSlider;
    [Space(30)]
    [SerializeField]
    private float m_masterVolume;
    [SerializeField]
    private float m_musicVolume;
    [SerializeField]
    private float m_soundVolume;

    [Header("Video")]
    [SerializeField]
    private GameObject video;
    [SerializeField]
    private Button videoButton;
    [Space(15)]
    [SerializeField]
    private int m_currentQualityIndex;
    public TMP_Dropdown qualityDropdown;
    [Space(15)]
    [SerializeField]
    private int m_currentResolutionIndex;
    public TMP_Dropdown resolutionDropdown;
    
    /// <summary>
    /// The resolution dropdown index is used directly as an index into this array, so the options
    /// and this array share one order and any stored index must be 0 to 3.
    /// </summary>
    private Resolution[] resolutions = new Resolution[] {
        new Resolution { width = 1920, height = 1080 },
        new Resolution { width = 1600, height = 900 },
        new Resolution { width = 1366, height = 768 },
        new Resolution { width = 1280, height = 720 }
    };

    [Space(15)]
    [SerializeField]
    private int m_fpsLimit;
    public Slider fpsSlider;
    [Space(15)]
    [SerializeField]
    private bool m_vSync;
    public Toggle vSyncToggle;
    [Space(15)]
    [SerializeField]
    private bool m_fullscreen;
    public Toggle fullscreenToggle;
    [Space(15)]
    [SerializeField]
    private float m_sensitivity;
    public Slider sensitivitySlider;

    /// <summary>
    /// Volume getters read the stored key, which is 0 when missing, not the serialized field; the
    /// field only mirrors the last value set, for display in the Inspector.
    /// </summary>
    public float masterVolume
    {
        get { return PlayerPrefs.GetFloat("Master"); }
        // Once listeners are attached, setting the slider here re-enters this setter through
        // onValueChanged with the same value, and the slider does not fire again for an unchanged
        // value.
        set 
        { 
            m_masterVolume = value;

            if (masterSlider != null)
                masterSlider.value = value;

            PlayerPrefs.SetFloat("Master", value);
            // The value reaches the exposed mixer parameter unconverted, so the slider range must
            // already be in that parameter's units.
            mainMixer.SetFloat("MasterVolume", value);
        }
    }

    public float musicVolume
    {
        get { return PlayerPrefs.GetFloat("Music"); }
        set
        {
            m_musicVolume = value;

            if (musicSlider != null)
                musicSlider.value = value;

            PlayerPrefs.SetFloat("Music", value);
            mainMixer.SetFloat("MusicVolume", value);
        }
    }

    public float soundVolume
    {
        get { return PlayerPrefs.GetFloat("Sound"); }
        set
        {
            m_soundVolume = value;

            if (soundSlider != null)
                soundSlider.value = value;

            PlayerPrefs.SetFloat("Sound", value);
            mainMixer.SetFloat("SoundVolume", value);
        }
    }

    public int currentQualityIndex
    {
        get { return PlayerPrefs.GetInt("Quality"); }
        set
        {
            m_currentQualityIndex = value;

            if (qualityDropdown != null)
                qualityDropdown.value = value;

            PlayerPrefs.SetInt("Quality", value);
            // The index is also the QualitySettings level, so the dropdown options must follow the
            // project's quality level order.
            QualitySettings.SetQualityLevel(value);
        }
    }

    public int currentResolutionIndex
    {
        get { return PlayerPrefs.GetInt("Resolution"); }
        set
        {
            m_currentResolutionIndex = value;

            if (resolutionDropdown != null)
                resolutionDropdown.value = value;

            PlayerPrefs.SetInt("Resolution", value);
            // Only width and height come from the table; the current fullscreen state is kept.
            Screen.SetResolution(resolutions[value].width, resolutions[value].height, Screen.fullScreen);
        }
    }

    public int fpsLimit
    {
        get { return PlayerPrefs.GetInt("FPSLimit", 60); }
        set
        {
            m_fpsLimit = value;

            if (fpsSlider != null)
                fpsSlider.value = value;

            PlayerPrefs.SetInt("FPSLimit", value);
            Application.targetFrameRate = value;
        }
    }

    public bool vSync
    {
        // A missing key reads as on, since the default is 1.
        get { return PlayerPrefs.GetInt("VSync", 1) == 1; }
        set
        {
            m_vSync = value;

            if (vSyncToggle != null)
                vSyncToggle.isOn = value;

            PlayerPrefs.SetInt("VSync", value ? 1: 0);
            QualitySettings.vSyncCount = value ? 1: 0;
        }
    }

    public bool fullscreen
    {
        // Stored inverted: 0 means fullscreen and 1 means windowed, so a missing key reads as
        // fullscreen; the setter below writes the same encoding.
        get { return PlayerPrefs.GetInt("Fullscreen") == 0; }
        set
        {
            m_fullscreen = value;

            if (fullscreenToggle != null)
                fullscreenToggle.isOn = value;

            PlayerPrefs.SetInt("Fullscreen", value ? 0 : 1);
            Screen.fullScreen = value;
        }
    }

    public float sensitivity
    {
        get { return PlayerPrefs.GetFloat("Sensitivity"); }
        set
        {
            m_sensitivity = value;

            if (sensitivitySlider != null)
                sensitivitySlider.value = value;

            PlayerPrefs.SetFloat("Sensitivity", value);

            // When there is no Controller, the value is only stored and shown.
            if (Player.Controller != null)
                Player.Controller.mouseSensitivity = value;
        }
    }

    void Start()
    {
        // FirstEnter stays 0 until this block sets it, so defaults are written once per
        // PlayerPrefs store; they run before SetValuesInUI, so none of its listeners fire yet.
        if (PlayerPrefs.GetInt("FirstEnter") == 0)
        {
            SetDefaultSettings();
            PlayerPrefs.SetInt("FirstEnter", 1);
        }

        // Listeners must be attached before the loads below, so that from here on both these
        // assignments and user changes end in the same setters.
        SetValuesInUI();

        currentQualityIndex = PlayerPrefs.GetInt("Quality");
        // The fallback is the getter, which reads the same key with default 0, so a missing key
        // selects index 0 (1920 x 1080).
        currentResolutionIndex = PlayerPrefs.GetInt("Resolution", currentResolutionIndex);

        masterVolume = PlayerPrefs.GetFloat("Master");
        musicVolume = PlayerPrefs.GetFloat("Music");
        soundVolume = PlayerPrefs.GetFloat("Sound");
        fullscreen = PlayerPrefs.GetInt("Fullscreen") == 0;
        fpsLimit = PlayerPrefs.GetInt("FPSLimit");
        vSync = PlayerPrefs.GetInt("VSync") == 1;
        sensitivity = PlayerPrefs.GetFloat("Sensitivity");
    }

    /// <summary>
    /// Binds each optional widget to its setter and fills the resolution dropdown; null widgets are
    /// skipped. Each call adds another set of listeners, so only Start calls it.
    /// </summary>
    void SetValuesInUI()
    {
        audioButton?.onClick.AddListener(() => ChangeMenu(0));
        videoButton?.onClick.AddListener(() => ChangeMenu(1));

        if (masterSlider != null)
            masterSlider.onValueChanged.AddListener(SetVolumeMaster);

        if (musicSlider != null)
            musicSlider.onValueChanged.AddListener(SetVolumeMusic);

        if (soundSlider != null)
            soundSlider.onValueChanged.AddListener(SetVolumeSound);

        if (resolutionDropdown != null)
        {
            resolutionDropdown.ClearOptions();
            var options = new System.Collections.Generic.List<string>();

            for (int i = 0; i < resolutions.Length; i++)
            {
                // Labels take the form "1920 x 1080", one per array entry in array order.
                string option = resolutions[i].width + " x " + resolutions[i].height;
                options.Add(option);
            }

            resolutionDropdown.AddOptions(options);
            resolutionDropdown.RefreshShownValue();

            resolutionDropdown.onValueChanged.AddListener(SetResolution);
        }

        if (qualityDropdown != null)
            qualityDropdown.onValueChanged.AddListener(SetQuality);

        if (fpsSlider != null)
            fpsSlider.onValueChanged.AddListener(SetFPSLimit);

        if (vSyncToggle != null)
            vSyncToggle.onValueChanged.AddListener(SetVSync);

        if (fullscreenToggle != null)
            fullscreenToggle.onValueChanged.AddListener(SetFullscreen);

        if (sensitivitySlider != null)
            sensitivitySlider.onValueChanged.AddListener(SetSensitivity);
    }

    /// <summary>
    /// 0 shows only the audio panel, 1 only the video panel, and any other index hides both.
    /// </summary>
    public void ChangeMenu(int index)
    {
        audio.SetActive(index == 0);
        video.SetActive(index == 1);
    }

    public void SetVolumeMaster(float volume)
    {
        masterVolume = volume; 
    }

    public void SetVolumeMusic(float volume) 
    {
        musicVolume = volume; 
    }

    public void SetVolumeSound(float volume)
    {
        soundVolume = volume; 
    }

    public void SetQuality(int qualityIndex)
    {
        currentQualityIndex = qualityIndex;
    }

    public void SetResolution(int resolutionIndex)
    {
        currentResolutionIndex = resolutionIndex;
    }

    public void SetFPSLimit(float fps)
    {
        // The cast truncates, so 59.9 becomes 59 unless the slider is set to whole numbers.
        fpsLimit = (int)fps;
    }

    public void SetVSync(bool isVSync)
    {
        vSync = isVSync;
    }

    public void SetFullscreen(bool isFullscreen)
    {
        fullscreen = isFullscreen;
    }

    public void SetSensitivity(float sensitivity)
    {
        this.sensitivity = sensitivity;
    }

    /// <summary>
    /// Defaults go through the same setters, so each is stored, shown and applied at once; quality
    /// level 3 must exist in QualitySettings.
    /// </summary>
    public void SetDefaultSettings()
    {
        masterVolume = 0.0f;
        musicVolume = 0.0f;
        soundVolume = 0.0f;
        currentQualityIndex = 3;
        currentResolutionIndex = 0;
        fullscreen = true;
        fpsLimit = 60;
        vSync = true;
        sensitivity = 2;
    }
}
