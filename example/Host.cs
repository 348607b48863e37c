// The host program: it plays the player's part. It loads SceneStart, runs frames until ScenePlay
// has started, then takes typed commands (click, touch, drag, release, key, wait, show, quit),
// each followed by one frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    public static int Main()
    {
        Launch();
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            if (line.Trim().Length > 0)
            {
                Command(line);
            }
        }
        return 0;
    }

    public static void Launch()
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scenes.Register();
        Engine.Launch("SceneStart");
        while (Engine.sceneName != "ScenePlay")
        {
            Engine.Frame();
        }
    }

    public static void Command(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float Number(int i)
        {
            return float.Parse(words[i], CultureInfo.InvariantCulture);
        }
        try
        {
            switch (words[0])
            {
                case "click":
                    Click(words[1], words.Length > 2 ? words[2] : null);
                    break;
                case "touch":
                    Input.SetTouch(TouchPhase.Began, Number(1), Number(2));
                    break;
                case "drag":
                    Input.SetTouch(TouchPhase.Moved, Number(1), Number(2));
                    break;
                case "release":
                    Input.Release();
                    break;
                case "key":
                    Input.PressKey(Enum.Parse<KeyCode>(words[1]));
                    break;
                case "wait":
                    for (int i = 1; i < Math.Round(Number(1) / Time.deltaTime) && !Engine.quit; i++)
                    {
                        Engine.Frame();
                    }
                    break;
                case "show":
                    Engine.Roots.ToList().ForEach(root => Show(root, root.name));
                    break;
                default:
                    Console.WriteLine("error: unknown command " + words[0]);
                    break;
            }
        }
        catch (Exception ex) when (ex is FormatException || ex is IndexOutOfRangeException || ex is ArgumentException)
        {
            Console.WriteLine("error: " + line.Trim() + ": " + ex.Message);
        }
        Engine.Frame();
    }

    /// <summary>
    /// A button press: the first shown button under the Canvas wired to the handler NAME.METHOD,
    /// and to the fixed argument VALUE where one is given.
    /// </summary>
    static void Click(string handler, string value)
    {
        OnClick button = Engine.Roots.Where(root => root.name == "Canvas").SelectMany(All).Where(g => g.activeInHierarchy)
            .Select(g => g.GetComponent<OnClick>()).FirstOrDefault(b => b != null && b.Name == handler && (value == null || b.argument == value));
        if (button == null)
        {
            Console.WriteLine("error: no shown button presses " + handler + (value == null ? string.Empty : " " + value));
            return;
        }
        MethodInfo method = button.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).First(m => m.Name == button.method && m.GetParameters().Length == (button.argument == null ? 0 : 1));
        object[] args = button.argument == null ? null : new[] { Convert.ChangeType(button.argument, method.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
        try
        {
            object result = method.Invoke(button.target, args);
            if (method.ReturnType != typeof(void))
            {
                Console.WriteLine(Convert.ToString(result, CultureInfo.InvariantCulture));
            }
        }
        catch (TargetInvocationException ex)
        {
            Engine.Report(ex);
        }
    }

    /// <summary>
    /// An object and everything under it, depth first.
    /// </summary>
    public static IEnumerable<GameObject> All(GameObject go)
    {
        return new[] { go }.Concat(Enumerable.Range(0, go.transform.childCount).SelectMany(i => All(go.transform.GetChild(i).gameObject)));
    }

    /// <summary>
    /// One line for each active object under the canvas and each world object that can be seen:
    /// its path, its text, for a world object its position, and for a button its handler.
    /// </summary>
    static void Show(GameObject go, string path)
    {
        if (!go.activeSelf)
        {
            return;
        }
        bool ui = go.transform is RectTransform;
        Text text = go.GetComponent<Text>();
        OnClick button = go.GetComponent<OnClick>();
        if (ui || text != null || go.GetComponent<SpriteRenderer>() != null || go.GetComponent<SkeletonAnimation>() != null)
        {
            Vector3 p = go.transform.position;
            Console.WriteLine(path + (text != null ? ": " + text.text : string.Empty) + (ui ? string.Empty : string.Format(CultureInfo.InvariantCulture, " @ {0:0.##},{1:0.##}", p.x, p.y)) + (button != null ? " -> " + button.Handler : string.Empty));
        }
        for (int i = 0; i < go.transform.childCount; i++)
        {
            Transform child = go.transform.GetChild(i);
            Show(child.gameObject, path + "/" + child.name);
        }
    }
}
