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

    public static string Run(params string[] commands)
    {
        StringWriter output = new StringWriter();
        GameHost.Run(new StringReader(string.Join("\n", commands)), output);
        return output.ToString();
    }
}
