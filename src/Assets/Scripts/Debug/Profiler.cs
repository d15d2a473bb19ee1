/*
 * Two simple timers, each with its own static state, so a second Start restarts the same
 * measurement. Profiler returns elapsed milliseconds from a Stopwatch, and ProfilerU logs the real
 * seconds elapsed since its Start.
 */
using System.Diagnostics;
using UnityEngine;

public class Profiler
{
    static Stopwatch sw = new Stopwatch();

    public static void Start()
    {
        sw.Reset();
        sw.Start();
    }

    public static double Stop()
    {
        sw.Stop();
        return sw.Elapsed.TotalMilliseconds;
    }
}


public class ProfilerU
{
    static float startTime;

    public static void Start()
    {
        startTime = Time.realtimeSinceStartup;
    }

    public static void Stop()
    {
        UnityEngine.Debug.Log("Real Time = " + (Time.realtimeSinceStartup - startTime));
    }
}
