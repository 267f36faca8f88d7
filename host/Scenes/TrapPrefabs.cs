// The traps beside the spike trap, as the level's trap list (LevelManager.trapPrefab) holds them: each with the trap UI
// the spike trap uses (TrapCarUIFollower: 0/0 the charge bar, 1 the ready image) and what its own code reads.
using System.Collections.Generic;
using UnityEngine;
using static Build;

public static partial class Prefabs
{
    static TrapCarUIFollower TrapUI => (TrapCarUIFollower)Get(SpikeTrap.GetComponent<spikeTrap>(), "trapUIPrefab");

    // The trap car: charged (from tutorial step 41) it lights its highlighter; a click releases it along its forward,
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

    // The level's traps, paired by index with their places (LevelManager spawns each at its place): the spike trap on the
    // left path; the trap car (not in the tutorial, whose scene places its own) beside the paths, facing across them to a
    // trigger wall tagged Obstacle on the other side.
    public static void Traps(LevelManager level, bool tutorial)
    {
        var traps = new List<GameObject> { SpikeTrap };
        var at = new List<(float x, float z, float turn)> { (-3, 9, 0) };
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
