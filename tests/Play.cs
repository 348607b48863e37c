using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A run of the game as the host starts it, in a data folder of its own, with what it prints kept.
/// The game server is a closed local port unless a test names one.
/// </summary>
public sealed class Play : IDisposable
{
    public readonly string Data = Directory.CreateTempSubdirectory().FullName;
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    public Play(string proxy = "http://127.0.0.1:9", string database = null)
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Data);
        Environment.SetEnvironmentVariable("http_proxy", proxy);
        Environment.SetEnvironmentVariable("FIREBASE_DATABASE_URL", database);
        Console.SetOut(output);
        UnityEngine.Random.InitState(7);
    }

    public string Output
    {
        get { return output.ToString(); }
    }

    public Play Launch()
    {
        Host.Launch();
        return this;
    }

    public Play Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Host.Command(command);
        }
        return this;
    }

    /// <summary>
    /// What the commands print, from here on.
    /// </summary>
    public string Printed(params string[] commands)
    {
        return Printed(() => Run(commands));
    }

    /// <summary>
    /// What the action prints.
    /// </summary>
    public string Printed(Action action)
    {
        int mark = output.ToString().Length;
        action();
        return output.ToString().Substring(mark);
    }

    public static GameObject Named(string name)
    {
        return Engine.Roots.SelectMany(Host.All).FirstOrDefault(g => g.name == name);
    }

    public static string Text(string name)
    {
        GameObject go = Named(name);
        return (go.GetComponent<Text>() ?? go.transform.GetChild(0).GetComponent<Text>()).text;
    }

    public static bool Shown(string name)
    {
        GameObject go = Named(name);
        return go != null && go.activeInHierarchy;
    }

    /// <summary>
    /// A game over as a ball reaching the car ends it.
    /// </summary>
    public static void EndGame()
    {
        GameManager.Instance.GameOver();
        GameManager.Instance.gameState = GameState.GameOver;
    }

    public static T Field<T>(object target, string name)
    {
        FieldInfo field = null;
        for (Type t = target.GetType(); field == null; t = t.BaseType)
        {
            field = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
        }
        return (T)field.GetValue(target);
    }

    /// <summary>
    /// Runs frames until the condition holds, for at most the given seconds of game time.
    /// </summary>
    public static bool Until(Func<bool> condition, float seconds)
    {
        for (int i = 0; i < seconds / Time.deltaTime && !condition(); i++)
        {
            Engine.Frame();
        }
        return condition();
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Environment.SetEnvironmentVariable("http_proxy", null);
        Directory.Delete(Data, true);
    }
}
