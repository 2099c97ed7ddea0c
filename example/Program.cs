// Starts the game and plays Unity's part: it creates a GameObject with MmmFingersMain and runs frames
// of 1/60 s on a 640x960 screen (each behaviour's Start before its first Update, then Update of each).
// Commands come from standard input, one a line, until "quit" or the end:
//   wait S | touch X Y | release | back | pause | resume | dump | quit
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Program
{
    private const float FrameSeconds = 1f / 60f;

    private static readonly HashSet<MonoBehaviour> _started = new HashSet<MonoBehaviour>();
    private static bool _quit;

    public static void Main()
    {
        Start();

        string line;
        while (!_quit && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            try
            {
                Run(words);
            }
            catch (Exception exception) when (exception is FormatException || exception is IndexOutOfRangeException)
            {
                Console.WriteLine("Can't read the command: " + line);
            }
        }
        PlayerPrefs.Save();
    }

    private static void Run(string[] words)
    {
        switch (words[0])
        {
            case "wait":
                int frames = Math.Max(1, (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / FrameSeconds));
                for (int i = 0; i < frames && !_quit; i++)
                    RunFrame();
                break;
            case "touch":
                Input.fingerDown = true;
                Input.fingerPosition = new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
                RunFrame();
                break;
            case "release":
                Input.fingerDown = false;
                RunFrame();
                break;
            case "back":
                Input.keysUp.Add(KeyCode.Escape);
                RunFrame();
                Input.keysUp.Clear();
                break;
            case "pause":
            case "resume":
                foreach (MonoBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
                    Call(behaviour, "OnApplicationPause", words[0] == "pause");
                RunFrame();
                break;
            case "dump":
                RunFrame();
                NMUtils.LogContainer(Futile.stage);
                NMUtils.LogContainer(MmmFingersMain.stageTransition);
                break;
            case "quit":
                _quit = true;
                break;
            default:
                Console.WriteLine("Unknown command: " + words[0] + " (wait S, touch X Y, release, back, pause, resume, dump, quit)");
                break;
        }
    }

    // The game's scene: one GameObject with MmmFingersMain, on a 640x960 screen.
    public static void Start()
    {
        Screen.width = 640;
        Screen.height = 960;
        Application.quitting += () => _quit = true;
        new GameObject("Main").AddComponent<MmmFingersMain>();
    }

    public static void RunFrame()
    {
        Time.deltaTime = FrameSeconds;
        Time.time += FrameSeconds;

        ForEachBehaviour(StartOnce);
        ForEachBehaviour(behaviour =>
        {
            StartOnce(behaviour);
            Call(behaviour, "Update");
        });
    }

    // Behaviours added meanwhile are reached too.
    private static void ForEachBehaviour(Action<MonoBehaviour> action)
    {
        MonoBehaviour[] behaviours;
        for (int i = 0; i < (behaviours = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>()).Length; i++)
            action(behaviours[i]);
    }

    private static void StartOnce(MonoBehaviour behaviour)
    {
        if (_started.Add(behaviour))
            Call(behaviour, "Start");
    }

    // As in Unity, an exception is logged and the frame goes on.
    private static void Call(MonoBehaviour behaviour, string method, object value = null)
    {
        try
        {
            behaviour.SendMessage(method, value);
        }
        catch (System.Reflection.TargetInvocationException exception)
        {
            Console.WriteLine(exception.InnerException);
        }
    }
}
