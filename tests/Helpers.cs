using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the game's start (example/) as its own program in a working directory, feeding it commands.
public static class Player
{
    public static string NewDirectory()
    {
        return Directory.CreateTempSubdirectory("game-").FullName;
    }

    public static string Play(string directory, string commands, string playGamesPlayer = null)
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll"))
        {
            WorkingDirectory = directory,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        start.Environment.Remove("PLAY_GAMES_PLAYER");
        if (playGamesPlayer != null)
            start.Environment["PLAY_GAMES_PLAYER"] = playGamesPlayer;

        using (Process process = Process.Start(start))
        {
            process.StandardInput.Write(commands.Replace(";", "\n") + "\n");
            process.StandardInput.Close();
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            Assert.DoesNotContain("Exception", output);
            return output;
        }
    }

    // A round held still at the centre for the given seconds, then let go, and the result shown.
    public static string Round(float seconds)
    {
        return "touch 320 300;wait " + seconds + ";release;wait 3;";
    }
}

// The game started in this process, as the start does it, signed in to Play Games as "tester" with
// two other players on the leaderboard. Tests share it and leave it at the title.
public static class InGame
{
    public const string Leaderboard = "YOUR_LEADERBOARD_ID_BEST_SCORE";

    static InGame()
    {
        Directory.SetCurrentDirectory(Player.NewDirectory());
        File.WriteAllText("PlayGames.json", "{\"leaderboards\":{\"" + Leaderboard + "\":{\"bob\":300,\"carol\":5}}}");
        Environment.SetEnvironmentVariable("PLAY_GAMES_PLAYER", "tester");
        Program.Start();
        Run(1f);
    }

    public static void Run(float seconds)
    {
        for (int frame = 0; frame < Math.Max(1, (int)Math.Round(seconds * 60)); frame++)
            Program.RunFrame();
    }

    public static void Touch(float x, float y)
    {
        Input.fingerDown = true;
        Input.fingerPosition = new Vector2(x, y);
        Program.RunFrame();
    }

    public static void Release()
    {
        Input.fingerDown = false;
        Program.RunFrame();
    }

    public static void PlayRound(float seconds)
    {
        Touch(320, 300);
        Run(seconds);
        Release();
        Run(3f);
    }

    public static Monster monster
    {
        get { return Nodes(Futile.stage).OfType<Monster>().Single(); }
    }

    public static System.Collections.Generic.IEnumerable<FNode> Nodes(FContainer container)
    {
        for (int i = 0; i < container.GetChildCount(); i++)
        {
            FNode child = container.GetChildAt(i);
            yield return child;
            if (child is FContainer)
                foreach (FNode node in Nodes((FContainer)child))
                    yield return node;
        }
    }
}
