using System;
using System.IO;
using Xunit;

// The engine stand-in is one per process: the launches run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the game through the host with typed commands, as a user would.</summary>
static class Play
{
    public static string NewSaveFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "tanks-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", folder);
        return folder;
    }

    /// <summary>Sets PlayerPrefs keys in the save folder by hand, as a user may before a launch.</summary>
    public static void Prefs(string folder, string lines)
    {
        File.AppendAllText(Path.Combine(folder, "PlayerPrefs.txt"), lines + "\n");
    }

    /// <summary>The last screen printed in a run's output.</summary>
    public static string LastScreen(string output)
    {
        return output.Substring(output.LastIndexOf("> screen"));
    }

    /// <summary>Goes on with the running game: more commands, the output of just these.</summary>
    public static string More(params string[] commands)
    {
        StringWriter output = new StringWriter();
        UnityEngine.Engine.log = output;
        foreach (string command in commands)
            GameHost.Execute(command, output);
        return output.ToString();
    }

    public static string Run(params string[] commands)
    {
        // The same random draws every time, so a run's chances come out alike.
        UnityEngine.Random.InitState(7);
        StringWriter output = new StringWriter();
        GameHost.Run(new StringReader(string.Join("\n", commands)), output);
        return output.ToString();
    }
}
