// The example that plays Unity's part: it builds the scenes (Scenes.cs), runs frames at a fixed
// 1/60 s and reads one command a line from standard input; the words are in README.md.
using System;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

Scenes.Register();
// The first command-line argument names the starting scene, which must be a key added by
// Scenes.Register; with no argument, MainMenu loads.
SceneManager.LoadScene(args.FirstOrDefault() ?? "MainMenu");
// Frames("0.05") rounds 0.05 × 60 to 3, so three frames run before the first screen is printed,
// letting the new scene start.
Console.WriteLine(Commands.Do("wait 0.05"));
string line;
// Reading stops on a quit request from the game, at the end of input, or on a line that is quit
// after trimming.
while (!Engine.QuitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
    Console.WriteLine(Commands.Do(line));

public static class Commands
{
    /// <summary>Runs one command and tells what the screen shows after it.</summary>
    public static string Do(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A blank or all-space line runs no frame and only reports the screen.
        if (words.Length == 0)
            return Show();
        // For slider Music Volume 0.5, rest is Music Volume 0.5, name is Music Volume and last is
        // 0.5; names may hold spaces because only the last word is taken as the value.
        string rest = string.Join(" ", words.Skip(1)), name = string.Join(" ", words.Skip(1).SkipLast(1)), last = words[^1];
        try
        {
            switch (words[0])
            {
                case "click":
                    if (!(Find<Button>(rest) is Button button))
                        return $"no button '{rest}' on screen";
                    // Invoking onClick calls the listeners directly, without any pointer event;
                    // one frame then runs so their effects appear.
                    button.onClick.Invoke();
                    Run(1);
                    break;
                case "press":
                    Engine.Press(rest);
                    Run(1);
                    break;
                case "move":
                    // The axes stay held for the whole run and are set back to zero afterwards, so
                    // one move never leaks into later frames.
                    Engine.Hold("Horizontal", Number(words[1]));
                    Engine.Hold("Vertical", Number(words[2]));
                    Run(Frames(words[3]));
                    Engine.Hold("Horizontal", 0f);
                    Engine.Hold("Vertical", 0f);
                    break;
                case "mouse":
                    Engine.Hold("Mouse X", Number(words[1]));
                    Engine.Hold("Mouse Y", Number(words[2]));
                    Run(1);
                    Engine.Hold("Mouse X", 0f);
                    Engine.Hold("Mouse Y", 0f);
                    break;
                case "slider":
                    if (!(Find<Slider>(name) is Slider slider))
                        return $"no slider '{name}' on screen";
                    slider.value = Number(last);
                    Run(1);
                    break;
                case "toggle":
                    if (!(Find<Toggle>(name) is Toggle toggle))
                        return $"no toggle '{name}' on screen";
                    // Any word other than on turns the toggle off.
                    toggle.isOn = last == "on";
                    Run(1);
                    break;
                case "dropdown":
                    // The index is parsed before the lookup, so a non-number fails as a
                    // FormatException and gets the could-not-read reply.
                    int index = int.Parse(last);
                    if (!(Find<TMP_Dropdown>(name) is TMP_Dropdown dropdown) || index < 0 || index >= dropdown.options.Count)
                        return $"no dropdown '{name}' on screen with option {index}";
                    dropdown.value = index;
                    Run(1);
                    break;
                case "wait":
                    Run(Frames(rest));
                    break;
                default:
                    return "commands: click LABEL, press BUTTON, move H V SECONDS, mouse X Y, slider NAME VALUE, toggle NAME on|off, dropdown NAME INDEX, wait SECONDS, quit";
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
        {
            return "could not read: " + line;
        }
        return Show();
    }

    static float Number(string word) => float.Parse(word, System.Globalization.CultureInfo.InvariantCulture);
    /// <summary>
    /// Seconds become 60 fps frames, never fewer than one: 2 gives 120, 0.01 rounds 0.6 up to 1,
    /// and 0 is raised to 1.
    /// </summary>
    static int Frames(string seconds) => Math.Max(1, (int)Math.Round(Number(seconds) * 60f));

    // A scene loaded on the last frame is shown once it has started.
    static void Run(int frames)
    {
        string scene = SceneManager.GetActiveScene().name;
        // The loop also ends early once the game asks to quit.
        for (int i = 0; i < frames && !Engine.QuitRequested; i++)
            Engine.Frame();
        if (SceneManager.GetActiveScene().name != scene)
            Engine.Frame();
    }

    // The topmost (last built) visible one of that name.
    static T Find<T>(string name) where T : Behaviour => Object.FindObjectsOfType<T>().LastOrDefault(c => c.name == name && Visible(c));

    /// <summary>
    /// A component counts as visible only if it is enabled, its object is active in the hierarchy,
    /// and no Canvas on its own object or any ancestor is disabled.
    /// </summary>
    static bool Visible(Behaviour c)
    {
        if (!c.enabled || !c.gameObject.activeInHierarchy)
            return false;
        for (Transform t = c.transform; t != null; t = t.parent)
            if (t.GetComponent<Canvas>() is Canvas canvas && !canvas.enabled)
                return false;
        return true;
    }

    public static string Show()
    {
        StringBuilder screen = new StringBuilder("== " + SceneManager.GetActiveScene().name);
        screen.Append(Cursor.lockState == CursorLockMode.None ? " | cursor free" : " | cursor locked");
        if (PauseMenu.Instance && PauseMenu.Instance.isPaused)
            screen.Append(" | paused");
        // An alpha of 0.5 prints as fade 50%; a fully clear image adds nothing.
        if (Object.FindObjectOfType<FadeScreen>()?.GetComponent<Image>() is Image fade && fade.color.a > 0f)
            screen.Append($" | fade {fade.color.a * 100f:0}%");
        // The ray starts at the PlayerRaycast object's position, runs along its forward axis and
        // has no length limit.
        if (PlayerRaycast.Instance && Physics.Raycast(new Ray(PlayerRaycast.Instance.transform.position, PlayerRaycast.Instance.transform.forward), out RaycastHit hit))
            screen.Append($" | looking at {hit.collider.name} ({hit.distance:0.0} m)");
        // Nested canvases are in this list too; Describe skips children carrying a Canvas, so none
        // is printed twice.
        foreach (Canvas canvas in Object.FindObjectsOfType<Canvas>().Where(Visible))
            Describe(canvas.transform, screen);
        return screen.ToString();
    }

    // A canvas or panel gets a line of its own, with its texts and controls.
    static void Describe(Transform panel, StringBuilder screen)
    {
        StringBuilder line = new StringBuilder(), panels = new StringBuilder();
        // Only children that are active themselves are read; the first matching kind wins, so a
        // child with a text is never also read as a button.
        foreach (Transform t in Enumerable.Range(0, panel.childCount).Select(panel.GetChild).Where(t => t.gameObject.activeSelf))
        {
            if (t.GetComponent<TMP_Text>() is TMP_Text text && text.enabled && text.text != "")
                line.Append($" \"{text.text}\"");
            else if (t.GetComponent<Button>() != null)
                line.Append($" [{t.name}]");
            else if (t.GetComponent<Slider>() is Slider slider)
                line.Append($" {t.name}: {slider.value}");
            else if (t.GetComponent<Toggle>() is Toggle toggle)
                line.Append($" {t.name}: {(toggle.isOn ? "on" : "off")}");
            else if (t.GetComponent<TMP_Dropdown>() is TMP_Dropdown d)
                line.Append($" {t.name}: {(d.value >= 0 && d.value < d.options.Count ? d.options[d.value].text : "(none)")}");
            else if (t.childCount > 0 && t.GetComponent<Canvas>() == null)
                Describe(t, panels);
        }
        // A panel with no direct texts or controls gets no line, but its sub-panels still print,
        // each after its parent's line.
        if (line.Length > 0)
            screen.Append($"\n{panel.name}:{line}");
        screen.Append(panels);
    }
}
