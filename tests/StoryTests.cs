/*
 * Follows the intro dialogue: fade-in, typing, Continue, the cinematic, Skip, and starting a new
 * dialogue. Reflection reads the private line array so that listeners can count how often each
 * line's event fires.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoryTests : Play
{
    /// <summary>
    /// Adds one counter per line; copying i into line gives each closure its own index, since all
    /// of them would otherwise share the loop variable and see its final value.
    /// </summary>
    static int[] CountEvents(Story[] lines)
    {
        int[] fired = new int[lines.Length];
        for (int i = 0; i < lines.Length; i++)
        {
            int line = i;
            lines[i].unityEvent.AddListener(() => fired[line]++);
        }
        return fired;
    }

    [Fact]
    public void TheIntroFadesInTypesEachLineAndFiresEachEventOnce()
    {
        Start("MainMenu");
        Do("click New Game");
        Story[] lines = (Story[])typeof(StoryText).GetField("description", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Find<StoryText>("Intro"));
        int[] fired = CountEvents(lines);
        // Half a second in, the fade is partway, between 10 and 99 percent.
        Assert.Matches("fade [1-9][0-9]%", Do("wait 0.5"));
        // Text is typed over time: the first line shows its start before its end.
        string typing = Do("wait 0.6");
        Assert.Contains("fade 100%", typing);
        Assert.Contains("Story: \"Mom\" \"You", typing);
        Assert.DoesNotContain("works.", typing);
        Assert.Contains("works.\"", Do("wait 1"));

        // Continue does nothing while paused.
        Button next = Find<Button>("Continue");
        // A Continue click made while paused fires no line's event.
        Do("press Pause");
        next.onClick.Invoke();
        Do("press Pause");
        Assert.Equal(new[] { 0, 0, 0 }, fired);

        Do("click Continue");
        Assert.Equal(new[] { 1, 0, 0 }, fired);
        Assert.Contains("Story: \"Something moves", Do("wait 2"));
        Do("click Continue");
        // Continuing past the second line starts a cinematic.
        Assert.True(Cinematic.IsCinematicActive());
        Do("wait 2");
        string ended = Do("click Continue");
        Assert.DoesNotContain("Story:", ended);
        Assert.Contains("Dialogue ended.", Log.ToString());
        Assert.Equal(new[] { 1, 1, 1 }, fired);

        // Skip fires every line left once, and a new dialogue fires none of the last one's.
        StoryManager.Instance.ChooseText(lines);
        Do("wait 0.1");
        // Skip fires each remaining event once, so every counter rises by one.
        Do("click Skip");
        Assert.Equal(new[] { 2, 2, 2 }, fired);
        Do("wait 2.1");
        // A new one-line dialogue fires none of the old events until its own Continue, which ends
        // it and locks the cursor.
        StoryManager.Instance.ChooseText(lines.Take(1).ToArray());
        Do("wait 0.1");
        Assert.Equal(new[] { 2, 2, 2 }, fired);
        Assert.Contains("cursor locked", Do("click Continue"));
        Assert.Equal(new[] { 3, 2, 2 }, fired);
    }
}
