/*
 * Walks through the main menu's panels and its Quit button. It also checks that Continue appears
 * only when a CurrentDay value is saved, and that New Game resets that value to 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : Play
{
    [Fact]
    public void SubMenusOpenWithReturnAndQuitQuits()
    {
        // The constructor clears PlayerPrefs, so a fresh start has no saved day and shows no
        // Continue.
        Assert.DoesNotContain("[Continue]", Start("MainMenu"));

        // Options replaces the main panel with a Return button and the audio settings.
        string options = Do("click Options");
        Assert.Contains("Back: [Return]", options);
        Assert.Contains("Audio: Master", options);
        Assert.DoesNotContain("Main:", options);
        Assert.Contains("Main: [New Game]", Do("click Return"));
        Assert.Contains("About: \"A short horror night", Do("click About"));
        // About's Return goes back to the main panel, which has no Return button.
        Assert.DoesNotContain("Return", Do("click Return"));

        // Quit raises the engine's quit flag and prints a quit line.
        Do("click Quit");
        Assert.True(Engine.QuitRequested);
        Assert.Contains("(quit)", Log.ToString());
    }

    [Fact]
    public void ContinueShowsWithASavedDayAndNewGameStartsDayZero()
    {
        // Any saved day makes Continue appear; Continue keeps the day while New Game writes 0.
        PlayerPrefs.SetInt("CurrentDay", 2);
        Assert.Contains("Main: [Continue] [New Game]", Start("MainMenu"));
        Assert.StartsWith("== House", Do("click Continue"));
        Assert.Equal(2, PlayerPrefs.GetInt("CurrentDay"));

        Start("MainMenu");
        Assert.StartsWith("== House", Do("click New Game"));
        Assert.Equal(0, PlayerPrefs.GetInt("CurrentDay"));
        Assert.DoesNotContain("[Continue]", Start("MainMenu"));
    }
}
