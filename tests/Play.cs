using System;
using System.IO;
using UnityEngine;

// A game started through the host as a player starts it, with its own persistent-data folder and the same random
// sequence in every test; what the game prints is kept in Log.
public sealed class Play : IDisposable
{
    /// <summary>
    /// Each play gets its own folder, so saved profiles never carry over between tests. Dispose
    /// deletes it.
    /// </summary>
    public readonly string folder = Path.Combine(Path.GetTempPath(), "faraway-" + Guid.NewGuid().ToString("N"));
    private readonly StringWriter log = new StringWriter();
    private readonly TextWriter console = Console.Out;

    public Play()
    {
        // These three steps must come before Host.Start: the data folder, the captured console and
        // the fixed random seed are all in place before the game reads or prints anything.
        Environment.SetEnvironmentVariable("FARAWAY_PERSISTENT_DATA", Path.Combine(folder, "data"));
        Console.SetOut(log);
        UnityEngine.Random.InitState(1);
        Host.Start(0);
    }

    public string Log
    {
        get { return log.ToString(); }
    }

    public string ProfilesFile
    {
        get { return Path.Combine(folder, "Faraway Planets", "Profiles.xml"); }
    }

    // A first start that creates a player through the main menu's windows, as a player does.
    public void CreatePlayer(string name, string mode = "normal")
    {
        // The mode names its toggle: normal, relax or expert.
        Do("wait 3", "click ClickToStart", "wait 1", "type inputName " + name, "click EnterUserName/okButton", "wait 1", "click " + mode + "Toggle", "click DifficultyChoice/okButton", "wait 2");
    }

    // A set piece of a particular level, added to the level scene whenever it loads during this play.
    public void Piece(Action<int> build)
    {
        // Pieces stay registered until Dispose clears them, so every level loaded in this play
        // gets them.
        Level.SetPieces.Add(build);
    }

    // A player of that mode, who has finished levels 1 and 2, starts level 3 and reads its intro dialogues and first hint.
    public void StartLevel(string mode = "normal")
    {
        OpenLevel(mode);
        // Each click on Gui moves the intro on by one dialogue, and three reach the first hint.
        Do("wait 1", "click Gui", "wait 0.5", "click Gui", "wait 0.5", "click Gui", "wait 0.5");
    }

    // A player of that mode, who has finished levels 1 and 2, opens level 3.
    public void OpenLevel(string mode = "normal")
    {
        CreatePlayer("Вася", mode);
        // Progress is written to the profile CreatePlayer made and saved before the level scene
        // loads.
        Finished(2, 3);
        Restart(3);
    }

    // The active player has finished the first levels with the medals given, as a saved game holds it.
    public void Finished(int levels, int stars)
    {
        for (int i = 0; i < levels; i++)
        {
            ProfileProgressItem item = Persistent.activeProfile.progress.items[i];
            // A best time of zero would read as unplayed.
            item.bestTime = 100f + i;
            item.stars = stars;
            item.normal = true;
        }
        Persistent.Instance.SaveProfile();
    }

    // The game started again, as a player starts it the next time.
    public void Restart(int buildIndex = 0)
    {
        Host.Start(buildIndex);
    }

    // The component T of the active object of that name.
    public static T Find<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    // A one-off action of the level that one worker does, joined to the road.
    public static T Action<T>(string name, float x, float z, float duration = 2f, params string[] tags) where T : DoSomething
    {
        T action = Level.Entity<T>(name, new Vector3(x, 0f, z), tags.Length > 0 ? tags : new[] { "W1" });
        action.duration = duration;
        action.neededRes = new CallRes { workers = 1 };
        return action;
    }

    // The level's tasks, each to be done that many times.
    public static void Tasks(int need, params Task[] tasks)
    {
        // This needs the level scene loaded, so it is called from a set piece.
        UnityEngine.Object.FindObjectOfType<SceneSetup>().task = Array.ConvertAll(tasks, t => new TaskItem { type = t, need = need });
    }

    public static void Tasks(params Task[] tasks)
    {
        Tasks(1, tasks);
    }

    // Runs the commands; a command the host cannot carry out fails the test.
    public string Do(params string[] commands)
    {
        StringWriter output = new StringWriter();
        foreach (string command in commands)
        {
            Host.Execute(command, output);
            // The host reports failures as text rather than throwing. Checking after every command
            // stops at the first one that fails.
            if (output.ToString().Contains("No active object") || output.ToString().Contains("Unknown command"))
            {
                throw new InvalidOperationException(command + ": " + output);
            }
        }
        return output.ToString();
    }

    // Runs frames until the condition holds, for at most the seconds given; false if it never did.
    public bool Until(Func<bool> condition, float seconds = 30f)
    {
        // Steps are 0.1 second, so the default allows up to 300. The condition is checked once
        // more after the loop, so the last step counts.
        for (float t = 0f; t < seconds && !condition(); t += 0.1f)
        {
            Do("wait 0.1");
        }
        return condition();
    }

    public void Dispose()
    {
        // The console is restored first, so Engine.Reset and the delete print to the real output.
        Console.SetOut(console);
        Level.SetPieces.Clear();
        Engine.Reset();
        Directory.Delete(folder, true);
    }
}
