// Loads a scene of the start inside the test process, on a fresh engine, input, random sequence and data folder, as a
// new run of the start would, for tests that look at the objects.
using System;
using UnityEngine;

public static class InProcess
{
    public static void Load(int scene)
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", HostRun.NewDataDir());
        Engine.Reset();
        UnityEngine.Random.InitState(0x5eed);
        Input.ReleaseAll();
        DG.Tweening.DOTween.KillAll();
        Host.Out = _ => { };
        Host.Start(scene);
    }
}
