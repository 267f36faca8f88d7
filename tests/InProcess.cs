// Loads a scene of the start inside the test process, on a fresh engine, input, random sequence, data folder and game
// statics, as a new run of the start would, for tests that look at the objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class InProcess
{
    // The game's static fields as a new process has them: read as the tests load, before any test runs the game, and put
    // back at each load.
    static Dictionary<FieldInfo, object> statics;

    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void ReadStatics()
    {
        statics = typeof(TutorialManager).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            .Where(f => !f.IsInitOnly && !f.IsLiteral).ToDictionary(f => f, f => f.GetValue(null));
    }

    public static void Load(int scene) => Load(scene, HostRun.NewDataDir());

    // A new run on the given data folder; `before` writes what it holds before the scene starts.
    public static void Load(int scene, string dataDir, Action before = null)
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
        // A new run has no awaits pending: the last test's (an enemy's death check half a second on) end in its own scene.
        for (var until = DateTime.UtcNow.AddSeconds(5); Engine.PendingAsyncOperations > 0 && DateTime.UtcNow < until;) Engine.Step();
        Engine.Reset();
        foreach (var s in statics) { s.Key.SetValue(null, s.Value); if (s.Value is IList l && !l.IsFixedSize) l.Clear(); }
        UnityEngine.Random.InitState(0x5eed);
        Input.ReleaseAll();
        DG.Tweening.DOTween.KillAll();
        before?.Invoke();
        Host.Out = _ => { };
        Host.Start(scene);
    }
}
