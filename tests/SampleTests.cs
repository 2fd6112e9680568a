/*
 * Exercises the music manager's cross-fades and error handling, and checks that the dropdown
 * sample asks for a choice before it shows both selected indices.
 */
using UnityEngine;
using Xunit;

public class SampleTests : Play
{
    [Fact]
    public void MusicStartsTheFirstTrackChangesFadesAndRefusesUnknownNames()
    {
        House();
        Assert.Contains("(sound: Calm (loop))", Log.ToString());
        MusicManager music = Find<MusicManager>();
        AudioSource source = music.GetComponent<AudioSource>();

        // Changing track swaps the clip after about a second of fade-out, then fades back to
        // volume 0.7 over about another second.
        music.PlayMusic("Night");
        Do("wait 1.1");
        Assert.Equal("Night", source.clip.name);
        Do("wait 1.1");
        Assert.Equal(0.7f, source.volume);

        // An unknown name logs an error and leaves the current clip and volume unchanged.
        music.PlayMusic("Nope");
        Do("wait 2.2");
        Assert.Contains("Error: There is no track with the name 'Nope'", Log.ToString());
        Assert.Equal(("Night", 0.7f), (source.clip.name, source.volume));

        // Pausing fades the volume down to 0.001 rather than stopping the source, and unpausing
        // fades it back to 0.7.
        music.PauseMusic();
        Do("wait 1.1");
        Assert.Equal(0.001f, source.volume);
        music.UnpauseMusic();
        Do("wait 1.1");
        Assert.Equal(0.7f, source.volume);
    }

    [Fact]
    public void TheDropdownSampleShowsBothValuesOrAsksForAChoice()
    {
        Start("DropdownSample");
        // Submit with nothing chosen shows an error instead of values.
        Assert.Contains("\"Error: Please make a selection\"", Do("click Submit"));
        Do("dropdown Without placeholder 1");
        Do("dropdown With placeholder 2");
        // The two chosen indices are shown joined by a dash.
        Assert.Contains("\"Selected values:\n1 - 2\"", Do("click Submit"));
    }
}
