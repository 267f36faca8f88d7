// The enemy kinds beyond the plain goblins (EnemyTypeIndexMap's names): each the generic enemy (Prefabs.Enemy) plus what
// its own code reads: children, prefabs, animator parameters bound to clips and the animation events its code names.
using System;
using System.Collections.Generic;
using UnityEngine;
using static Build;

public static partial class Prefabs
{
    // A configured enemy kind's prefab (its component of that kind), made once.
    public static T EnemyKind<T>() where T : EnemyBase => (T)Once("kind_" + typeof(T).Name, kinds[typeof(T)]);

    // More placeholder clips on an enemy's Animator (plain, or calling events at times), returned to bind parameters.
    static RuntimeAnimatorController Clips(EnemyBase e, params (string clip, float length, bool loop, (string evt, float at)[] evts)[] clips)
    {
        var ctrl = e.GetComponent<Animator>().runtimeAnimatorController;
        foreach (var c in clips)
            ctrl.AddClip(AnimationClip.Create(c.clip, c.length, c.loop, Array.ConvertAll(c.evts ?? new (string, float)[0], v => AnimationClip.Event(v.evt, v.at))));
        return ctrl;
    }
    static (string, float)[] Ev(params (string, float)[] e) => e;

    // Level 2's second and third waves: every kind no other wave brings, each once (the police beside goblins it can stop).
    static WaveData[] KindWaves => Once("kindwaves", () =>
    {
        EnemySpawnData S(EnemyBase e, int portal, int count = 1) => new EnemySpawnData { enemyPrefab = e, count = count, spawnDelay = 1, spawnInterval = 1, fixedPortalIndex = portal };
        var second = Asset<WaveData>("Level2Wave2");
        second.enemies = new[] { S(EnemyKind<PoliceEnemy>(), 0), S(Waves[0].enemies[0].enemyPrefab, 0, 2), S(EnemyKind<MagnetEnemy>(), 1), S(EnemyKind<MagEnemy>(), 1) };
        return new[] { second };
    });

    static readonly Dictionary<Type, Func<EnemyBase>> kinds = new Dictionary<Type, Func<EnemyBase>>
    {
        // MagnetEnemy: walks as Walk0 or Walk1, dies by Death0/1; a child trigger tagged Magnet (not on the Enemy layer the
        // towers aim at) turns the tower projectiles it meets onto its enemy; the same collider is its myMagnet.
        [typeof(MagnetEnemy)] = () =>
        {
            var e = Enemy<MagnetEnemy>("MagnetEnemy", 60, 1.8f, 10);
            Clips(e, ("Walk0", 1, true, null), ("Walk1", 1, true, null), ("Death0", 1, false, null), ("Death1", 1, false, null));
            var m = Child(e.gameObject, "Magnet", typeof(SphereCollider), typeof(Magnet));
            m.tag = "Magnet"; m.layer = 0;
            var c = m.GetComponent<SphereCollider>();
            c.isTrigger = true; c.radius = 3;
            Set(e, "myMagnet", c);
            return e;
        },
        // PoliceEnemy: its IsStartStop clip calls Stop, which stuns the others of its enemyLayer in its box for a while.
        [typeof(PoliceEnemy)] = () =>
        {
            var e = (PoliceEnemy)Enemy<PoliceEnemy>("PoliceEnemy", 150, 1.8f, 10);
            e.enemyLayer = LayerMask.GetMask("Enemy");
            Clips(e, ("StartStop", 1, false, Ev(("Stop", 0.9f))), ("Stopped", 1, true, null)).Bind("IsStartStop", "StartStop").Bind("IsStopped", "Stopped");
            return e;
        },
        // MagEnemy: the first hit triggers ShieldActvited, whose clip ends in GrabShieldDone; then ShieldWalk; Death0/1.
        [typeof(MagEnemy)] = () =>
        {
            var e = Enemy<MagEnemy>("MagEnemy", 50, 1.8f, 10);
            Clips(e, ("GrabShield", 1, false, Ev(("GrabShieldDone", 0.9f))), ("ShieldWalk", 1, true, null), ("Death0", 1, false, null), ("Death1", 1, false, null))
                .Bind("ShieldActvited", "GrabShield");
            return e;
        },
    };
}
