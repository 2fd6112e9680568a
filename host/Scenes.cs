// The scenes, built in code as a scene file would hold them: serialized fields set and UnityEvents
// wired. House is laid out round the player, who starts at the origin facing +z.
using System.Collections.Generic;
using System.Linq;
using BrewedInk.CRT;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Register maps each scene name to a builder method in Engine.Scenes; each builder creates that
/// scene's objects, fills the fields its components read and adds the listeners between them.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// These are static readonly, so every scene built in the process shares one mixer and one pair
    /// of groups.
    /// </summary>
    static readonly AudioMixer mixer = new AudioMixer { name = "Main" };
    static readonly AudioMixerGroup musicGroup = new AudioMixerGroup { name = "Music" }, soundGroup = new AudioMixerGroup { name = "Sound" };

    public static void Register()
    {
        // These keys are the names that the command line and sceneName pass to
        // SceneManager.LoadScene.
        Engine.Scenes["MainMenu"] = MainMenu;
        Engine.Scenes["House"] = House;
        Engine.Scenes["DropdownSample"] = DropdownSample;
    }

    static void MainMenu()
    {
        GameObject audio = new GameObject("AudioManager");
        // Set returns the component, so sounds is assigned in the same statement; the track names
        // are the ones played by name, such as the Continue and Dialogue sounds given to
        // StoryManager.
        audio.AddComponent<AudioManager>().Set("soundSource", audio.AddComponent<AudioSource>(), "mixerGroup", soundGroup).sounds =
            new[] { "Button", "Trash", "Note", "Microwave", "Jumpscare", "Tense Violin", "Continue", "Dialogue", "Mom", "Me" }.Select(NewTrack).ToArray();

        MainMenuLogic menu = new GameObject("MainMenuLogic").AddComponent<MainMenuLogic>();
        // Each menu is a canvas of its own; the five main buttons are its children, so Describe
        // lists them on the Main line.
        menu.mainMenu = NewCanvas("Main").gameObject;
        menu.continueButton = NewButton("Continue", menu.mainMenu);
        menu.newGameButton = NewButton("New Game", menu.mainMenu);
        menu.optionsButton = NewButton("Options", menu.mainMenu);
        menu.aboutButton = NewButton("About", menu.mainMenu);
        menu.quitButton = NewButton("Quit", menu.mainMenu);
        // Return sits on its own Back canvas rather than inside any submenu.
        menu.returnButton = NewButton("Return", NewCanvas("Back").gameObject);
        menu.optionsMenu = NewCanvas("Options").gameObject;
        Options(menu.optionsMenu);
        menu.aboutMenu = NewCanvas("About").gameObject;
        Text("About text", menu.aboutMenu, "A short horror night in an empty house. Made with Unity.");
        menu.loadingMenu = NewCanvas("Loading").gameObject;
        Text("Loading text", menu.loadingMenu, "Loading...");
        menu.sceneName = "House";
    }

    static void House()
    {
        // The player is a rigid body of radius 0.3 at the origin, tagged Player; the camera is a
        // child, so it moves and turns with it.
        Collider player = Body("Player", Vector3.zero, 0.3f, true);
        player.gameObject.tag = "Player";
        Player controller = player.gameObject.AddComponent<Player>();
        controller.playerCamera = Child("Camera", player.transform).AddComponent<Camera>();
        // PlayerRaycast sits on the camera, and Show casts from that object's position and forward
        // axis.
        controller.playerCamera.gameObject.AddComponent<PlayerRaycast>();
        controller.playerCamera.gameObject.AddComponent<CRTCameraBehaviour>();

        // TextManager's private text field is the HUD's empty Prompt label, the one interactables
        // change when they are targeted.
        new GameObject("TextManager").AddComponent<TextManager>().Set("text", Text("Prompt", NewCanvas("HUD").gameObject, ""));
        Canvas fade = NewCanvas("Fade");
        // The fade image starts black with alpha 0, so nothing is covered and Show prints no fade
        // until one runs.
        fade.gameObject.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
        fade.gameObject.AddComponent<FadeScreen>();

        GameObject musicObject = new GameObject("Music");
        AudioSource musicSource = musicObject.AddComponent<AudioSource>();
        musicSource.outputAudioMixerGroup = musicGroup;
        musicSource.loop = true;
        // The music source loops and goes to the Music group; the two tracks are the names
        // PlayMusic can pick, and the intro uses Night.
        MusicManager music = musicObject.AddComponent<MusicManager>().Set("musicSource", musicSource);
        music.tracks = new[] { NewTrack("Calm"), NewTrack("Night") };

        GameObject noteCanvas = NewCanvas("Note").gameObject;
        // NoteManager gets the Note canvas and its text label; the canvas's Exit button calls its
        // ExitButton.
        NoteManager notes = new GameObject("NoteManager").AddComponent<NoteManager>()
            .Set("canvas", noteCanvas.GetComponent<Canvas>(), "description", Text("Note text", noteCanvas, ""));
        NewButton("Exit", noteCanvas).onClick.AddListener(notes.ExitButton);
        // The first note lies 2 m straight ahead, in the direction the player faces at start; it
        // is also the intro's last lookAt target.
        Collider firstNote = Body("Note 1", new Vector3(0f, 0f, 2f), 0.3f);
        firstNote.gameObject.AddComponent<Note>().Set("description", "Dinner is in the fridge. Heat it in the microwave.");
        Body("Note 2", new Vector3(1.5f, 0f, 1.5f), 0.3f).gameObject.AddComponent<Note>().Set("description", "Take out the trash before bed. Mom");

        GameObject storyCanvas = NewCanvas("Story").gameObject;
        new GameObject("StoryManager").AddComponent<StoryManager>().Set("canvas", storyCanvas.GetComponent<Canvas>(),
            "name", Text("Name", storyCanvas, ""), "description", Text("Line", storyCanvas, ""),
            "continueButton", NewButton("Continue", storyCanvas), "skipButton", NewButton("Skip", storyCanvas),
            "continueSound", "Continue", "dialogueSound", "Dialogue");
        GameObject mom = new GameObject("Mom");
        mom.transform.position = new Vector3(-3f, 0f, -3f);
        Cinematic cinematic = new GameObject("Cinematic").AddComponent<Cinematic>().Set("duration", 2f);
        cinematic.Set("animator", cinematic.gameObject.AddComponent<Animator>());
        // Each Line's call becomes that line's UnityEvent: the first starts the Night track, the
        // second plays the cinematic, and the third pauses the music.
        StoryText intro = NewStoryText("Intro",
            Line("Mom", "You're late. The power is out; only the microwave works.", () => music.PlayMusic("Night"), lookAtPlayer: mom.transform),
            Line("", "Something moves behind the window.", cinematic.PlayCinematic),
            Line("Mom", "Heat your dinner and take out the trash. Whatever you see, don't stare at it.", music.PauseMusic, firstNote.transform));
        // activate is public; fade is private, so it is set through Set.
        intro.activate = true;
        intro.Set("fade", true);

        // East: the microwave; south-east: its door; south-west: the dinner.
        Collider microwave = Body("Microwave", new Vector3(2.5f, 0f, 0f), 0.8f);
        // The door starts closed and unlocked, about 2.83 m from the origin, inside Door's default
        // reach of 3.
        Door door = Body("Microwave Door", new Vector3(2f, 0f, -2f), 0.3f).gameObject.AddComponent<Door>();
        Item dinner = NewItem("Dinner", new Vector3(-1.5f, 0f, -1.5f));
        // Dinner is the only cookable item; onAllItemsCooked is wired to activate the Cooked story
        // text, whose single line's event unpauses the music.
        microwave.gameObject.AddComponent<Microwave>().Set("cookableItems", new List<Item> { dinner },
            "plateTransform", Child("Plate", microwave.transform).transform, "light", Child("Light", microwave.transform).AddComponent<Light>(),
            "microwaveDoor", door, "onAllItemsCooked", Event(NewStoryText("Cooked", Line("Me", "Dinner is warm. Some music would help.", music.UnpauseMusic)).ActivateText));

        // West: the trash can; north-west: two items for it, one behind the other.
        Body("Trash Can", new Vector3(-2.5f, 0f, 0f), 0.8f).gameObject.AddComponent<TrashCan>().Set(
            "disposableItems", new List<Item> { NewItem("Bottle", new Vector3(-1.5f, 0f, 1.5f)), NewItem("Can", new Vector3(-2.1f, 0f, 2.1f)) },
            "onAllDisposed", Event(NewStoryText("Trashed", Line("Me", "The trash is out. Now to bed.")).ActivateText));

        // The monster's spots are far off on the four sides.
        Collider monster = Body("Monster", new Vector3(0f, 0f, -30f), 0.2f);
        // The warning canvas holds three empty texts, and its RectTransform becomes canvasRect;
        // NewCanvas always gives a RectTransform, so the cast never yields null.
        Canvas warning = NewCanvas("Warning");
        // Each spot, 10, 12, 14 and 16 m out to the north, south, east and west, is a disabled
        // collider whose transform fills one MonsterPos; Select's index numbers them Spot 1 to
        // Spot 4.
        MonsterAI monsterAI = monster.gameObject.AddComponent<MonsterAI>().Set("animator", monster.gameObject.AddComponent<Animator>(), "monsterCollider", monster,
            "canvas", warning, "transforms", new[] { new Vector3(0f, 0f, 10f), new Vector3(0f, 0f, -12f), new Vector3(14f, 0f, 0f), new Vector3(-16f, 0f, 0f) }
                .Select((position, i) => new MonsterAI.MonsterPos { transform = Spot("Spot " + (i + 1), position) }).ToArray());
        monsterAI.warningTexts = new[] { Text("Warning 1", warning.gameObject, ""), Text("Warning 2", warning.gameObject, ""), Text("Warning 3", warning.gameObject, "") };
        monsterAI.canvasRect = warning.transform as RectTransform;

        PauseMenu pause = new GameObject("PauseMenu").AddComponent<PauseMenu>();
        GameObject pauseCanvas = NewCanvas("Pause").gameObject;
        // The pause panel and the options panel are siblings under one canvas; the options panel
        // starts inactive and is shown and hidden by the listeners below.
        pause.pauseMenu = Child("Pause panel", pauseCanvas.transform);
        GameObject optionsPanel = Child("Options panel", pauseCanvas.transform);
        optionsPanel.SetActive(false);
        NewButton("Continue", pause.pauseMenu).onClick.AddListener(pause.Continue);
        // This listener calls the menu's OptionsMenu and then activates the panel; Return calls
        // Return and hides it, so the panel's visibility follows these two buttons.
        NewButton("Options", pause.pauseMenu).onClick.AddListener(() => { pause.OptionsMenu(); optionsPanel.SetActive(true); });
        NewButton("Main Menu", pause.pauseMenu).onClick.AddListener(pause.MainMenu);
        NewButton("Quit", pause.pauseMenu).onClick.AddListener(pause.QuitGame);
        Options(optionsPanel);
        NewButton("Return", optionsPanel).onClick.AddListener(() => { pause.Return(); optionsPanel.SetActive(false); });
    }

    static void DropdownSample()
    {
        GameObject canvas = NewCanvas("Sample").gameObject;
        TMP_Dropdown with = Dropdown("With placeholder", canvas, "Red", "Green", "Blue");
        // A value of -1 leaves the dropdown with nothing picked, which Show lists as (none).
        with.value = -1;
        DropdownSample sample = canvas.AddComponent<DropdownSample>().Set("text", Text("Result", canvas, ""),
            "dropdownWithoutPlaceholder", Dropdown("Without placeholder", canvas, "One", "Two", "Three"), "dropdownWithPlaceholder", with);
        NewButton("Submit", canvas).onClick.AddListener(sample.OnButtonClick);
    }

    // The options UI, the same in the main menu and the pause menu.
    static void Options(GameObject parent)
    {
        // OptionsMenu is added to the parent itself; the Audio group is shown and the Video group
        // starts inactive, so Describe skips the video controls at first.
        OptionsMenu options = parent.AddComponent<OptionsMenu>();
        GameObject audio = Child("Audio", parent.transform), video = Child("Video", parent.transform);
        video.SetActive(false);
        options.Set("audio", audio, "audioButton", NewButton("Audio", parent), "video", video, "videoButton", NewButton("Video", parent));
        options.mainMixer = mixer;
        // The three volume sliders span -80 to 0; the FPS slider spans 30 to 240 in whole steps,
        // and sensitivity spans 0.1 to 10.
        options.masterSlider = NewSlider("Master", audio, -80f, 0f);
        options.musicSlider = NewSlider("Music", audio, -80f, 0f);
        options.soundSlider = NewSlider("Sound", audio, -80f, 0f);
        options.qualityDropdown = Dropdown("Quality", video, "Low", "Medium", "High", "Ultra");
        // The resolution dropdown is built with no options.
        options.resolutionDropdown = Dropdown("Resolution", video);
        options.fpsSlider = NewSlider("FPS", video, 30f, 240f);
        options.fpsSlider.wholeNumbers = true;
        options.vSyncToggle = Child("VSync", video.transform).AddComponent<Toggle>();
        options.fullscreenToggle = Child("Fullscreen", video.transform).AddComponent<Toggle>();
        options.sensitivitySlider = NewSlider("Sensitivity", video, 0.1f, 10f);
    }

    // What a scene file does: sets fields by name, the private serialized ones included.
    static T Set<T>(this T target, params object[] fieldsAndValues)
    {
        // Arguments go in name-value pairs looked up on the static type T. An odd count throws
        // IndexOutOfRangeException on the missing value, and a name with no such field makes
        // GetField return null, so SetValue throws.
        for (int i = 0; i < fieldsAndValues.Length; i += 2)
            typeof(T).GetField((string)fieldsAndValues[i], System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
                .SetValue(target, fieldsAndValues[i + 1]);
        return target;
    }

    static GameObject Child(string name, Transform parent, params System.Type[] components)
    {
        // The constructor adds the components; the parent is set afterwards through the transform.
        GameObject child = new GameObject(name, components);
        child.transform.parent = parent;
        return child;
    }

    static Canvas NewCanvas(string name)
    {
        GameObject canvas = new GameObject(name, typeof(RectTransform));
        ((RectTransform)canvas.transform).rect = new Rect { width = 1920f, height = 1080f };
        return canvas.AddComponent<Canvas>();
    }

    static TextMeshProUGUI Text(string name, GameObject parent, string text)
    {
        TextMeshProUGUI label = Child(name, parent.transform, typeof(RectTransform)).AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    static Button NewButton(string label, GameObject parent) => Child(label, parent.transform).AddComponent<Button>();

    static Slider NewSlider(string name, GameObject parent, float min, float max)
    {
        Slider slider = Child(name, parent.transform).AddComponent<Slider>();
        slider.minValue = min;
        slider.maxValue = max;
        return slider;
    }

    static TMP_Dropdown Dropdown(string name, GameObject parent, params string[] options)
    {
        TMP_Dropdown dropdown = Child(name, parent.transform).AddComponent<TMP_Dropdown>();
        dropdown.AddOptions(options.ToList());
        return dropdown;
    }

    static Track NewTrack(string name) => new Track { track = name, clip = new AudioClip { name = name } };

    static Collider Body(string name, Vector3 position, float radius, bool rigidbody = false)
    {
        // Every physical thing in a scene is an object at a position with a collider of the given
        // radius, plus a Rigidbody only when asked.
        GameObject body = new GameObject(name);
        body.transform.position = position;
        if (rigidbody)
            body.AddComponent<Rigidbody>();
        Collider collider = body.AddComponent<Collider>();
        collider.radius = radius;
        return collider;
    }

    static Item NewItem(string name, Vector3 position)
    {
        // Items always get a Rigidbody, which Item.Start finds when rb is unset.
        Collider body = Body(name, position, 0.25f, true);
        return body.gameObject.AddComponent<Item>();
    }

    // A spot's collider only marks where it is, so it stops no ray.
    static Transform Spot(string name, Vector3 position)
    {
        Collider spot = Body(name, position, 0.5f);
        spot.enabled = false;
        return spot.transform;
    }

    static UnityEvent Event(UnityAction call)
    {
        UnityEvent unityEvent = new UnityEvent();
        // This wraps one listener in a new UnityEvent, for fields that take an event.
        unityEvent.AddListener(call);
        return unityEvent;
    }

    static Story Line(string name, string text, UnityAction call = null, Transform lookAt = null, Transform lookAtPlayer = null) =>
        new Story { name = name, text = text, unityEvent = call == null ? new UnityEvent() : Event(call), lookAt = lookAt, lookAtPlayer = lookAtPlayer };

    /// <summary>
    /// The lines go into StoryText's private description field, in the order given.
    /// </summary>
    static StoryText NewStoryText(string name, params Story[] lines) => new GameObject(name).AddComponent<StoryText>().Set("description", lines);
}
