// Loads a scene of the start inside the test process, on a fresh engine and a fresh data folder, for tests that look at the objects.
using System;
using UnityEngine;

public static class InProcess
{
    public static void Load(int scene)
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", HostRun.NewDataDir());
        Engine.Reset();
        Host.Out = _ => { };
        Host.Start(scene);
    }
}
