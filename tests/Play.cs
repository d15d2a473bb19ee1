using System;
using System.IO;
using UnityEngine;

// A game started through the host as a player starts it, with its own persistent-data folder; what the game
// prints is kept in Log.
public sealed class Play : IDisposable
{
    public readonly string folder = Path.Combine(Path.GetTempPath(), "faraway-" + Guid.NewGuid().ToString("N"));
    private readonly StringWriter log = new StringWriter();
    private readonly TextWriter console = Console.Out;

    public Play(int buildIndex = 0)
    {
        Environment.SetEnvironmentVariable("FARAWAY_PERSISTENT_DATA", Path.Combine(folder, "data"));
        Console.SetOut(log);
        Host.Start(buildIndex);
    }

    public string Log
    {
        get { return log.ToString(); }
    }

    public string ProfilesFile
    {
        get { return Path.Combine(folder, "Faraway Planets", "Profiles.xml"); }
    }

    public string Do(params string[] commands)
    {
        StringWriter output = new StringWriter();
        foreach (string command in commands)
        {
            Host.Execute(command, output);
        }
        return output.ToString();
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Engine.Reset();
        Directory.Delete(folder, true);
    }
}
