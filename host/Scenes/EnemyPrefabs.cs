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

    // Level 2's second and third waves: every kind no other wave brings, each once, beside those its act works on (the
    // police before goblins, the magnet close behind the mag, the drum, chef, flag and king among other kinds), and a FastEnemy.
    static WaveData[] KindWaves => Once("kindwaves", () =>
    {
        EnemySpawnData S(EnemyBase e, int portal, int count = 1, float interval = 1) => new EnemySpawnData { enemyPrefab = e, count = count, spawnDelay = 1, spawnInterval = interval, fixedPortalIndex = portal };
        EnemyBase goblin = Waves[0].enemies[0].enemyPrefab;
        var second = Asset<WaveData>("Level2Wave2");
        second.enemies = new[] { S(EnemyKind<PoliceEnemy>(), 0), S(goblin, 0, 2), S(EnemyKind<MagEnemy>(), 1, 1, 0), S(EnemyKind<MagnetEnemy>(), 1),
            S(EnemyKind<BarrelEnemy>(), 0), S(EnemyKind<DrumEnemy>(), 1), S(EnemyKind<ChefEnemy>(), 1), S(EnemyKind<BalloonEnemy>(), 1), S(Waves[1].enemies[1].enemyPrefab, 1) };
        var third = Asset<WaveData>("Level2Wave3");
        third.enemies = new[] { S(EnemyKind<KingEnemy>(), 0), S(EnemyKind<StackedEnemy>(), 0), S(EnemyKind<FlagEnemy>(), 0), S(EnemyKind<SmokeEnemy>(), 0),
            S(EnemyKind<PogoEnemy>(), 1), S(EnemyKind<RopeEnemy>(), 1), S(EnemyKind<bossBarrelEnemy>(), 1) };
        return new[] { second, third };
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
            c.isTrigger = true; c.radius = 4;
            Set(e, "myMagnet", c);
            return e;
        },
        // PoliceEnemy: every 3 s its IsStartStop clip calls Stop, which stuns the others of its enemyLayer in its box a while.
        [typeof(PoliceEnemy)] = () =>
        {
            var e = (PoliceEnemy)Enemy<PoliceEnemy>("PoliceEnemy", 150, 1.8f, 10);
            e.enemyLayer = LayerMask.GetMask("Enemy"); e.spawnInterval = 3;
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
        // BalloonEnemy: flies to the base (GridSystem's nearest grid gives the line); at half health it falls (IsFalling),
        // gets up (IsGetup) and walks (IsWalking).
        [typeof(BalloonEnemy)] = () =>
        {
            var e = Enemy<BalloonEnemy>("BalloonEnemy", 40, 2, 10);
            Clips(e, ("Falling", 1, false, null), ("Getup", 0.4f, false, null), ("Walking", 1, true, null))
                .Bind("IsFalling", "Falling").Bind("IsGetup", "Getup").Bind("IsWalking", "Walking");
            return e;
        },
        // BarrelEnemy: its barrel and crash particles (made in Start); at half health it triggers "open", whose clip ends
        // in UnstunEnemy and sends it on faster.
        [typeof(BarrelEnemy)] = () =>
        {
            var e = (BarrelEnemy)Enemy<BarrelEnemy>("BarrelEnemy", 80, 1.5f, 10);
            e.BarrelParticlePrefab = Prefab("BarrelParticles", typeof(ParticleSystem));
            e.CrashBarrelParticlePrefab = Prefab("CrashBarrelParticles", typeof(ParticleSystem));
            Clips(e, ("Open", 1, false, Ev(("UnstunEnemy", 0.9f)))).Bind("open", "Open");
            return e;
        },
        // ChefEnemy: every 3 s its bool "shoot" plays the throw, whose ShootCheken throws a cheken (an inactive prefab:
        // Rigidbody, trigger sphere, its buff particles) from ShootPoint at the next enemy it meets.
        [typeof(ChefEnemy)] = () =>
        {
            var e = (ChefEnemy)Enemy<ChefEnemy>("ChefEnemy", 80, 1.5f, 10);
            e.TimerToShoot = 3; e.MinHealthBuff = 0.1f; e.MaxHralthBuff = 0.3f; e.MinSpeedBuff = 1.1f; e.MaxSpeedBuff = 1.3f;
            var c = Prefab("Cheken", typeof(Rigidbody), typeof(SphereCollider), typeof(cheken));
            c.GetComponent<SphereCollider>().isTrigger = true; c.GetComponent<SphereCollider>().radius = 0.3f;
            c.GetComponent<cheken>().EffectGetBuff = Prefab("BuffParticles", typeof(ParticleSystem));
            c.SetActive(false);
            e.Chiken = new[] { c };
            e.ShootPoint = Child(e.gameObject, "ShootPoint").transform;
            e.ShootPoint.localPosition = new Vector3(0, 1.5f, 0.5f);
            Clips(e, ("Shoot", 1, false, Ev(("ShootCheken", 0.5f)))).Bind("shoot", "Shoot");
            return e;
        },
        // DrumEnemy: 3 s on it stops (StartDrum), 1 s later it beats (Beating: each beat's Buff speeds the enemies round
        // it and leaves its buff particles), 3 s later Finish.
        [typeof(DrumEnemy)] = () =>
        {
            var e = (DrumEnemy)Enemy<DrumEnemy>("DrumEnemy", 150, 1.5f, 12);
            Set(Set(e, "waitUntilStart", 3f), "waitUntilStartBeating", 1f); e.buffDurationDrum = 3;
            e.buffParticle = Prefab("DrumBuff", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            Clips(e, ("StartDrum", 3, false, null), ("Beating", 1, true, Ev(("Buff", 0.5f))), ("Finish", 0.5f, false, null))
                .Bind("StartDrum", "StartDrum").Bind("Beating", "Beating").Bind("Finish", "Finish");
            return e;
        },
        // FlagEnemy: each buff pulse leaves its FlagBuffFORMOVE particles; dead, its flag falls (IsFlagFalled).
        [typeof(FlagEnemy)] = () =>
        {
            var e = (FlagEnemy)Enemy<FlagEnemy>("FlagEnemy", 60, 1.8f, 10);
            e.FlagBuffFORMOVE = Prefab("FlagBuff", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            Clips(e, ("FlagFalled", 1, false, null), ("StartWaving", 1, true, null)).Bind("IsFlagFalled", "FlagFalled").Bind("IsStartWaving", "StartWaving");
            return e;
        },
        // KingEnemy: every 3 s the trigger "Buff" plays the clip whose GiveArmor buffs the enemies round it (and leaves
        // its particles); its steps (Step1, Step2) stop and start it; Death0/1.
        [typeof(KingEnemy)] = () =>
        {
            var e = (KingEnemy)Enemy<KingEnemy>("KingEnemy", 150, 1.2f, 15);
            e.interval = 3;
            Set(e, "partialEffect", Prefab("KingBuff", typeof(ParticleSystem)));
            var ctrl = Clips(e, ("Buff", 1, false, Ev(("GiveArmor", 0.5f))), ("Death0", 1, false, null), ("Death1", 1, false, null)).Bind("Buff", "Buff");
            ctrl.animationClips[0].AddEvent(AnimationClip.Event("Step1", 0.4f)); ctrl.animationClips[0].AddEvent(AnimationClip.Event("Step2", 0.5f));
            return e;
        },
        // PogoEnemy: hops on, each hop starting and ending in its events (JumpAnimationStart/End), every fourth a long one
        // (trigger JumpLong). Its Move sets the trigger Jump on every grounded frame: the hop is its first, looping clip and
        // Jump is bound to none, as a trigger the stand-in Animator would otherwise restart every frame, never ending a hop.
        [typeof(PogoEnemy)] = () =>
        {
            var e = Enemy<PogoEnemy>("PogoEnemy", 60, 2, 10);
            var ctrl = Clips(e, ("Hop", 0.6f, true, Ev(("JumpAnimationStart", 0), ("JumpAnimationEnd", 0.6f))), ("LongJump", 1, false, Ev(("LongJumpAnimationStart", 0), ("LongJumpAnimationEnd", 1))))
                .Bind("JumpLong", "LongJump");
            ctrl.defaultClip = "Hop";
            return e;
        },
        // RopeEnemy: WaveManager drops it at a rope point; its first clip slides it down (DropOnGround plays its DropEffect)
        // and ends in UnStunEnemy; it stands after waitToStand.
        [typeof(RopeEnemy)] = () =>
        {
            var e = (RopeEnemy)Enemy<RopeEnemy>("RopeEnemy", 50, 2, 10);
            e.waitToStand = 2;
            e.DropEffect = Prefab("DropEffect", typeof(ParticleSystem));
            Clips(e, ("Drop", 1.5f, false, Ev(("DropOnGround", 1), ("UnStunEnemy", 1.5f)))).defaultClip = "Drop";
            return e;
        },
        [typeof(SmokeEnemy)] = () => Enemy<SmokeEnemy>("SmokeEnemy", 40, 2.2f, 8),
        // StackedEnemy: three goblins stacked on it (goblinStack), each a Goblin with its pathing parts, Animator
        // (Falling, Moving) and collider, off until it drops (at 70 and 50 per cent health and at death).
        [typeof(StackedEnemy)] = () =>
        {
            var e = (StackedEnemy)Enemy<StackedEnemy>("StackedEnemy", 120, 1.5f, 15);
            e.goblinStack = new List<Transform>();
            for (int i = 0; i < 3; i++)
            {
                var g = Child(e.gameObject, "StackedGoblin" + i, typeof(BoxCollider), typeof(Rigidbody), typeof(Pathfinding.AIPath), typeof(Pathfinding.AIDestinationSetter),
                    typeof(Pathfinding.Seeker), typeof(Outline), typeof(Goblin));
                g.tag = "Enemy";
                g.transform.localPosition = new Vector3(0, 0.3f * (i + 1), 0);
                g.GetComponent<Rigidbody>().isKinematic = true;
                g.GetComponent<BoxCollider>().enabled = false;
                Anim(g, ("Walk", 1, null, 0), ("Falling", 1, null, 0)).Bind("Falling", "Falling");
                var gob = g.GetComponent<Goblin>();
                gob.maxHealth = 30; gob.speed = 2; gob.goldToReward = 5;
                foreach (var b in g.GetComponents<Behaviour>()) b.enabled = false;
                e.goblinStack.Add(g.transform);
            }
            Fill(e.gameObject);
            return e;
        },
        // bossBarrelEnemy: its hand and feet, an AudioSource; its walk steps (OnstepLeft/Right); every 3 s the bool "jump"
        // plays the jump, whose EnemyExplosiveForce stuns the towers round its hand.
        [typeof(bossBarrelEnemy)] = () =>
        {
            var e = (bossBarrelEnemy)Enemy<bossBarrelEnemy>("bossBarrelEnemy", 400, 1.2f, 40);
            e.gameObject.AddComponent<AudioSource>(); Set(e, "TimeToJump", 3f);
            e.hand = Child(e.gameObject, "Hand").transform; e.hand.localPosition = new Vector3(0, 0, 1);
            e.LeftFeet = Child(e.gameObject, "LeftFeet").transform; e.RightFeet = Child(e.gameObject, "RightFeet").transform;
            var ctrl = Clips(e, ("Jump", 4, false, Ev(("EnemyExplosiveForce", 1.5f)))).Bind("jump", "Jump");
            ctrl.animationClips[0].AddEvent(AnimationClip.Event("OnstepLeft", 0.25f)); ctrl.animationClips[0].AddEvent(AnimationClip.Event("OnstepRight", 0.75f));
            return e;
        },
    };
}
