/*
 * Gives every test class a fresh game: the constructor restarts Host, wipes saved preferences and
 * resets the static game state, and the helpers then load scenes, send command lines to Host and
 * read objects, components, texts and panels by name. Tests run one at a time because they all
 * share this static state.
 */
using System;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh install: the example host's engine, its scenes and its commands.
/// </summary>
public abstract class GameTest
{
    readonly StringWriter log = new StringWriter();

    protected GameTest()
    {
        Host.Start();
        PlayerPrefs.DeleteAll();
        Constants.reset();
        Constants.level = 0;
        Time.timeScale = 1;
        MoPubManager.INTERSTITIAL_AD_STATE = MoPubManager.INTERSTITIAL_STATES.NONE;
        LevelButtonController.MaxUnlockedLevel = 1;
        // Output is redirected last, so Log holds only what is written after the reset.
        Console.SetOut(log);
    }

    protected string Log
    {
        get { return log.ToString(); }
    }

    protected static void Load(string scene, int level = 1)
    {
        Constants.Selected_Level = level;
        Application.LoadLevel(scene);
        Engine.Run(0.1f);
    }

    protected static void Do(params string[] lines)
    {
        foreach (string line in lines)
        {
            Host.Do(line);
        }
    }

    protected static GameObject Obj(string name)
    {
        return Scenes.Find(name);
    }

    protected static T Get<T>(string name)
    {
        return Obj(name).GetComponent<T>();
    }

    protected static string Text(string name)
    {
        return Get<TextMesh>(name).text;
    }

    protected static bool Shown(string panel)
    {
        AnimateTweenUsingPositionArray p = Get<AnimateTweenUsingPositionArray>(panel);
        // A panel counts as shown when its x equals the first tween position; exact float equality
        // means a panel still sliding reads as not shown.
        return p.transform.localPosition.x == p.positions[0].x;
    }

    protected static string Scene
    {
        get { return Application.loadedLevelName; }
    }
}
