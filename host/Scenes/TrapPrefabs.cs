// The traps beside the spike trap, as the level's trap list (LevelManager.trapPrefab) holds them: each with the trap UI
// the spike trap uses (TrapCarUIFollower: 0/0 the charge bar, 1 the ready image) and what its own code reads.
using System.Collections.Generic;
using UnityEngine;
using static Build;

public static partial class Prefabs
{
    static TrapCarUIFollower TrapUI => (TrapCarUIFollower)Get(SpikeTrap.GetComponent<spikeTrap>(), "trapUIPrefab");

    // A trap of kind T the player clicks: a trigger box (the click's target, and where TrapBase's own hit lands while it
    // acts), the trap UI.
    static GameObject ClickTrap<T>(string name) where T : TrapBase
    {
        var p = Prefab(name, typeof(BoxCollider), typeof(T));
        p.GetComponent<BoxCollider>().isTrigger = true;
        p.GetComponent<BoxCollider>().size = new Vector3(1.5f, 1, 1.5f);
        Set(p.GetComponent<T>(), "trapUIPrefab", TrapUI);
        return p;
    }

    // The explosive trap: hits the enemies within its zone (zoneRate) round it.
    public static GameObject ExplosiveTrapPrefab => Once("explosivetrap", () => Fill(ClickTrap<ExplosiveTrap>("ExplosiveTrap")));

    // The octopus: beside the path, its hand (OctopusHandAction) over it; the "hitting" trigger (with the int "hit", 0 or 1,
    // one placeholder clip for both) plays the slam, whose events call HandHit (a hit round the hand) and ResetSpike.
    public static GameObject OctopusPrefab => Once("octopus", () =>
    {
        var p = ClickTrap<Octopus>("Octopus");
        var o = p.GetComponent<Octopus>();
        o.Hand = Child(p, "Hand", typeof(OctopusHandAction)).GetComponent<OctopusHandAction>();
        o.Hand.transform.localPosition = new Vector3(-2.5f, 0, 0);
        o.zoneHitRate = 2;
        Anim(p, ("Idle", 1, null, 0)).Bind("hitting", "Hit")
            .AddClip(AnimationClip.Create("Hit", 1, false, AnimationClip.Event("HandHit", 0.4f), AnimationClip.Event("ResetSpike", 0.9f)));
        return Fill(p);
    });

    // The swing trap: its box at the lever (leaver, whose Animator plays "Lever"), and a pendulum over the path whose
    // "Swinging" clip swings the blade (swingingAction: a trigger box, an AudioSource) down through the path and back; at
    // rest it hangs sideways above it.
    public static GameObject SwingTrapPrefab => Once("swingtrap", () =>
    {
        var p = ClickTrap<SwingTrap>("SwingTrap");
        var lever = Child(p, "Lever");
        Anim(lever, ("Idle", 1, null, 0), ("Lever", 0.5f, null, 0));
        Set(p.GetComponent<SwingTrap>(), "leaver", lever.transform);
        var pendulum = Child(p, "Pendulum");
        pendulum.transform.localPosition = new Vector3(-2.5f, 4, 0);
        var blade = Child(pendulum, "Blade", typeof(BoxCollider), typeof(AudioSource), typeof(swingingAction));
        blade.transform.localPosition = new Vector3(0, -3.5f, 0);
        blade.GetComponent<BoxCollider>().isTrigger = true;
        blade.GetComponent<BoxCollider>().size = new Vector3(0.4f, 1.2f, 2);
        var rest = AnimationClip.Create("Rest", 1, true);
        rest.SetCurve("", typeof(Transform), "localEulerAngles.z", new AnimationCurve(new Keyframe(0, 90)));
        var swing = AnimationClip.Create("Swinging", 1);
        swing.SetCurve("", typeof(Transform), "localEulerAngles.z", new AnimationCurve(new Keyframe(0, 90), new Keyframe(0.5f, -90), new Keyframe(1, 90)));
        pendulum.AddComponent<Animator>().runtimeAnimatorController = RuntimeAnimatorController.Create("Pendulum", rest, swing);
        pendulum.transform.localEulerAngles = new Vector3(0, 0, 90);
        return Fill(p);
    });

    // The ship: a "Shoot" clip whose event calls shooting(), which puts a bullet at each shoot point. The bullet is the
    // game's hurting area (AreaToDamage: poisons the enemies in its trigger sphere, gone after a while): each of its
    // projectile classes moves only when its launcher initializes it, which shooting() does not.
    public static GameObject ShipTrapPrefab => Once("shiptrap", () =>
    {
        var p = ClickTrap<shipTrap>("ShipTrap");
        var ship = p.GetComponent<shipTrap>();
        foreach (var z in new[] { -1f, 1f })
        {
            var point = Child(p, "ShootPoint").transform;
            point.localPosition = new Vector3(1.5f, 0.5f, z); point.localEulerAngles = new Vector3(0, 90, 0);
            ship.shootPoint.Add(point);
        }
        ship.bullet = Prefab("ShipBullet", typeof(SphereCollider), typeof(AreaToDamage));
        ship.bullet.GetComponent<SphereCollider>().isTrigger = true;
        ship.bullet.GetComponent<SphereCollider>().radius = 2;
        Set(ship.bullet.GetComponent<AreaToDamage>(), "timeBeforeDestroy", 2f);
        Anim(p, ("Idle", 1, null, 0), ("Shoot", 0.5f, "shooting", 0.2f));
        return Fill(p);
    });

    // The trap car: charged (in the tutorial, from step 41) it lights its highlighter; a click releases it along its forward,
    // hitting enemies, until it meets a collider tagged Obstacle. A trigger box with a kinematic body, Move/Reset triggers.
    public static GameObject TrapCarPrefab => Once("trapcar", () =>
    {
        var p = Prefab("TrapCar", typeof(BoxCollider), typeof(Rigidbody), typeof(Outline), typeof(TutorialHighlighter), typeof(TrapCar));
        p.GetComponent<BoxCollider>().isTrigger = true;
        p.GetComponent<BoxCollider>().size = new Vector3(1.5f, 1, 2.5f);
        p.GetComponent<Rigidbody>().isKinematic = true;
        p.GetComponent<Outline>().enabled = false;
        Anim(p, ("Idle", 1, null, 0), ("Drive", 1, null, 0)).Bind("Move", "Drive").Bind("Reset", "Idle");
        var car = p.GetComponent<TrapCar>();
        Set(car, "trapUIPrefab", TrapUI);
        Set(car, "myAnim", p.GetComponent<Animator>());
        Set(car, "myHighlight", p.GetComponent<TutorialHighlighter>());
        Fill(p);
        return p;
    });

    // The level's traps, paired by index with their places (LevelManager spawns each at its place): the spike and
    // ship traps on and by the left path, the explosive trap on the right one, the octopus and the swing trap by it (their
    // hand and blade over it); the trap car (not in the tutorial, whose scene places its own) beside the paths, facing
    // across them to a trigger wall tagged Obstacle on the other side. Clear of the points the other tests click.
    public static void Traps(LevelManager level, bool tutorial)
    {
        var traps = new List<GameObject> { SpikeTrap, ExplosiveTrapPrefab, OctopusPrefab, SwingTrapPrefab, ShipTrapPrefab };
        var at = new List<(float x, float z, float turn)> { (-3, 9, 0), (4, 12, 0), (7.5f, 15, 0), (4.5f, 6, 0), (-7.5f, 12, 0) };
        if (!tutorial) { traps.Add(TrapCarPrefab); at.Add((-12, 4, 90)); }
        var places = new List<Transform>();
        foreach (var (x, z, turn) in at)
        {
            var t = Obj("TrapPosition", level.transform).transform;
            t.position = new Vector3(x, 0, z); t.rotation = Quaternion.Euler(0, turn, 0);
            places.Add(t);
        }
        Set(level, "trapPrefab", traps);
        Set(level, "traprPosition", places);
        var wall = Obj("CarStop", null, typeof(BoxCollider));
        wall.tag = "Obstacle";
        wall.transform.position = new Vector3(12, 0.5f, 4);
        wall.GetComponent<BoxCollider>().isTrigger = true;
        wall.GetComponent<BoxCollider>().size = new Vector3(1, 1, 3);
    }
}
