using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test on a new world with no saved settings and drives it through host/'s scenes and
/// commands; what the stand-in prints (sounds, engine settings, errors) is kept in Log.
/// </summary>
public abstract class Play
{
    protected readonly StringWriter Log = new StringWriter();

    protected Play()
    {
        Console.SetOut(Log);
        PlayerPrefs.DeleteAll();
        Engine.Reset();
        Scenes.Register();
    }

    protected static string Do(string line) => Commands.Do(line);

    protected static string Start(string scene)
    {
        Engine.Reset();
        SceneManager.LoadScene(scene);
        return Do("wait 0.05");
    }

    /// <summary>New Game from the menu, the intro skipped and its cinematic over.</summary>
    protected static string House()
    {
        Start("MainMenu");
        Do("click New Game");
        Do("wait 1.5");
        Do("click Skip");
        return Do("wait 2.5");
    }

    protected static T Find<T>(string name = null) where T : Component => Object.FindObjectsOfType<T>().First(o => name == null || o.name == name);
}
