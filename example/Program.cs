// The host: does Unity's part for Program. It starts scene 0 (or the build index given), then reads typed
// commands from standard input, one a line, until the input ends or the game quits.
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Host.Start(args.Length > 0 ? int.Parse(args[0]) : 0);
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            Host.Execute(line, Console.Out);
        }
    }
}
