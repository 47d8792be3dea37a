/*
 * Drives the game from standard input. Main calls Host.Start once, then hands each line read to
 * Host.Do until input ends. Start has to run first: it sets the scene builder and the verification
 * URL before any scene or purchase code runs. Do splits each command on spaces and dispatches it
 * through Run. Any exception it throws is printed as an error line and the loop keeps going.
 */
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Plays Unity's part for the game's scripts: starts the verification server, makes InAppHandler as
/// a start-up scene would, loads "Menu", then takes commands one a line:
/// tap NAME MESSAGE [VALUE], wait SECONDS, show NAME.
/// </summary>
public static class Host
{
    /// <summary>
    /// Set by the first Start, so later calls return at once and the server, handler and first
    /// scene are made only once.
    /// </summary>
    static bool started;

    public static void Start()
    {
        if (started)
        {
            return;
        }
        started = true;
        // Set before LoadLevel below, the first scene load here, so Scenes.Build is in place for
        // it.
        Engine.BuildScene = Scenes.Build;
        // The purchase URL becomes whatever VerificationServer.Start returns, before any purchase
        // can be verified.
        ServerConstants.VerifyPurchaseURL = VerificationServer.Start();
        // Made outside Scenes, so it is not in that class's built table; show finds it only while
        // it is active.
        new GameObject("InAppHandler").AddComponent<InAppHandler>();
        Application.LoadLevel("Menu");
        // Advances the engine by two frame times before the first command is read.
        Engine.Run(Engine.FrameTime * 2);
    }

    public static void Do(string line)
    {
        // Runs of spaces count as one separator, so a blank line gives no words and is ignored.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        // A bad number in tap's value makes double.Parse throw; the error is printed here and
        // reading goes on.
        try
        {
            Run(words);
        }
        catch (Exception e)
        {
            Console.WriteLine("error: " + e.Message);
        }
    }

    static void Run(string[] words)
    {
        float seconds;
        // wait takes exactly one number, parsed with the invariant culture, so '0.5' works under
        // any locale; 'wait abc' falls through to the usage message.
        if (words[0] == "wait" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
        {
            Engine.Run(seconds);
        }
        else if (words[0] == "tap" && (words.Length == 3 || words.Length == 4))
        {
            // GameObject.Find sees only active objects, so tapping a hidden panel prints an error
            // instead of sending.
            GameObject go = GameObject.Find(words[1]);
            if (go == null)
            {
                Console.WriteLine("error: no active object " + words[1]);
                return;
            }
            // With three words the message carries null. With four, Value picks the type: 'tap X M
            // true' sends true, and 'tap X M 2.5' sends the double 2.5.
            go.SendMessage(words[2], words.Length == 4 ? Value(words[3]) : null);
        }
        else if (words[0] == "show" && words.Length == 2)
        {
            // Unlike tap, show goes through Scenes.Find, which also reaches inactive objects the
            // scene was built with.
            GameObject go = Scenes.Find(words[1]);
            Console.WriteLine(go == null ? "error: no object " + words[1] : Show(go));
        }
        else
        {
            Console.WriteLine("error: use tap NAME MESSAGE [VALUE], wait SECONDS or show NAME");
        }
    }

    static object Value(string word)
    {
        bool flag;
        // 'true' or 'false' in any case becomes a bool; anything else must be an invariant-culture
        // number.
        if (bool.TryParse(word, out flag))
        {
            return flag;
        }
        return double.Parse(word, CultureInfo.InvariantCulture);
    }

    static string Show(GameObject go)
    {
        // Text and progress value are appended only when those components exist; otherwise the
        // line ends after the rotation.
        TextMesh text = go.GetComponent<TextMesh>();
        tk2dUIProgressBar bar = go.GetComponent<tk2dUIProgressBar>();
        return go.name + " " + (go.activeInHierarchy ? "active" : "inactive") + " position " + go.transform.localPosition
            + " rotation " + go.transform.localEulerAngles + (text == null ? "" : " text \"" + text.text + "\"")
            + (bar == null ? "" : " value " + bar.Value);
    }
}

public static class Program
{
    public static void Main()
    {
        Host.Start();
        string line;
        // ReadLine gives null at end of input, which ends the program.
        while ((line = Console.ReadLine()) != null)
        {
            Host.Do(line);
        }
    }
}
