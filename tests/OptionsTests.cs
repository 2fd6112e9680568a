/*
 * Checks the options menu from end to end. The first start writes defaults to PlayerPrefs and the
 * engine, each control change takes effect at once, and the next start reads the stored values
 * back into the mixer, quality and screen.
 */
using UnityEngine;
using Xunit;

public class OptionsTests : Play
{
    [Fact]
    public void DefaultsChangesAndTheNextStart()
    {
        Start("MainMenu");
        // On a first start FirstEnter is set, quality defaults to level 3 and sensitivity to 2.
        Assert.Equal(1, PlayerPrefs.GetInt("FirstEnter"));
        Assert.Equal(3, QualitySettings.GetQualityLevel());
        Assert.Equal(2f, PlayerPrefs.GetFloat("Sensitivity"));

        Do("click Options");
        // The Master slider value goes straight into the mixer's MasterVolume, with no conversion.
        Do("slider Master -20");
        Find<OptionsMenu>().mainMixer.GetFloat("MasterVolume", out float master);
        Assert.Equal(-20f, master);
        // The Video tab replaces the Audio panel rather than stacking on it.
        string video = Do("click Video");
        Assert.Contains("Video: Quality: Ultra Resolution: 1920 x 1080", video);
        Assert.DoesNotContain("Audio: Master", video);
        // Dropdown indices are options, not values: Quality index 1 is level 1, shown as Medium,
        // and Resolution index 2 is 1366 x 768.
        Do("dropdown Quality 1");
        Do("dropdown Resolution 2");
        Do("slider FPS 120");
        Do("toggle VSync off");
        Do("toggle Fullscreen off");
        Do("slider Sensitivity 4");
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Assert.Equal((1366, 768, false), (Screen.width, Screen.height, Screen.fullScreen));
        Assert.Equal((120, 0), (Application.targetFrameRate, QualitySettings.vSyncCount));
        Assert.Contains("Audio: Master: -20", Do("click Audio"));

        // The next start shows the stored values and gives them to the engine again.
        Find<OptionsMenu>().mainMixer.SetFloat("MasterVolume", 0f);
        QualitySettings.SetQualityLevel(0);
        Screen.SetResolution(1920, 1080, true);
        Start("MainMenu");
        Do("click Options");
        Find<OptionsMenu>().mainMixer.GetFloat("MasterVolume", out master);
        Assert.Equal(-20f, master);
        Assert.Equal((1, 1366, false), (QualitySettings.GetQualityLevel(), Screen.width, Screen.fullScreen));
        Assert.Contains("Video: Quality: Medium Resolution: 1366 x 768 FPS: 120 VSync: off Fullscreen: off Sensitivity: 4", Do("click Video"));
    }
}
