// Scene 1's addition to the level: the TutorialManager with its prompt panel and proceed button, and its chain of steps
// (TutorialStepSO) in the order the code numbers them, each with the trigger and target the code at that number implies;
// what those steps reach: the areas, the base and a portal as targets, the tutorial's blocks, the angry goblin shown
// at step 24, the HUD's HealthbarUIController with its highlight, the tutorial's wave with its special goblins and the
// trap car.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static class TutorialScene
{
    public static void Add(GameObject canvas)
    {
        var prompt = Obj("TutorialPrompt", canvas.transform.GetChild(0).GetChild(0));
        var box = Obj("Box", prompt.transform, typeof(Image), typeof(VerticalLayoutGroup));
        var tm = Obj("TutorialManager", null, typeof(TutorialManager)).GetComponent<TutorialManager>();
        tm.promptPanel = (RectTransform)prompt.transform;
        tm.dialogText = Obj("DialogText", box.transform, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        Set(tm, "proceedButton", Common.Button(box, "Proceed"));
        var first = Steps(out var last);
        tm.startingStep = first;
        Set(tm, "lastStep", last);
        // The tutorial's rocks are laid in the scene (no generator deals them out): each breaks into debris. Two are the
        // tutorial's own: its digger's first block (step 19) and the one the player clicks (step 20), holding tech parts.
        foreach (var b in GameObject.Find("MiningGrid").GetComponentsInChildren<Block>())
        {
            b.fracturatedBlocks = new[] { Prefabs.Debris };
            b.blockHighlightDigColor = Color.yellow; b.blockHoverColor = Color.white;
        }
        var blocks = new List<Block> { GameObject.Find("Block35").GetComponent<Block>(), GameObject.Find("Block34").GetComponent<Block>() };
        Set(tm, "blocksInTutorial", blocks);
        Target(blocks[0].gameObject, "TutorialBlock");
        Target(blocks[1].gameObject, "Rock");
        blocks[1].mineral = Block.MineralType.Tech; blocks[1].numberToSpawn = 2; // what step 30's special upgrade costs
        // The angry goblin step 24 shows: a scene goblin, hidden until then, close enough to the base to take a life before
        // the step's pause.
        var angry = Object.Instantiate(Prefabs.Enemy<AngryEnemy>("AngryEnemy", 80, 1.8f, 8, 10).gameObject, new Vector3(-3, 0, 5), Quaternion.identity);
        angry.SetActive(false);
        Set(tm, "angryEnemy", angry.GetComponent<EnemyBase>());
        Fill(tm.gameObject);
        Area("MiningArea", new Vector3(0, 0, -10), PhaseManager.Phase.Mining);
        Area("CombatArea", new Vector3(6, 1, 4), PhaseManager.Phase.Defending); // at the player's height: step 23's arrow hides within 0.2
        Target(Obj("BaseTarget"), "Base");                                      // where LevelManager puts the base
        Target(GameObject.Find("Portal0"), "Portal");
        // The HUD's health-bar highlight (steps 24 to 26), in the status slot beside the base's lives.
        var bar = Obj("HealthbarUI", canvas.transform.GetChild(0).GetChild(2).GetChild(0), typeof(HealthbarUIController));
        var glow = Obj("HealthbarHighlight", bar.transform, typeof(Image)).GetComponent<Image>();
        glow.enabled = false;
        Set(bar.GetComponent<HealthbarUIController>(), "highlights", new List<Image> { glow });
        GameObject.Find("WaveManager").GetComponent<WaveManager>().Waves = Waves();
        // The trap car beside the paths, facing across them to the level's wall (CarStop); it charges from step 41.
        Target(Object.Instantiate(Prefabs.TrapCarPrefab, new Vector3(-12, 0, 4), Quaternion.Euler(0, 90, 0)), "TrapCar");
    }

    static void Target(GameObject go, string id) { go.AddComponent<TutorialTarget>().targetID = id; }

    // LevelScene's area object, placed, tagged, with a trigger box, a TutorialTarget and its highlighter.
    static void Area(string name, Vector3 at, PhaseManager.Phase phase)
    {
        var a = GameObject.Find(name);
        a.tag = name;
        a.transform.position = at;
        var box = a.AddComponent<BoxCollider>();
        box.isTrigger = true; box.size = new Vector3(6, 2, 4);
        a.AddComponent<PhaseAreaTrigger>().triggerPhase = phase;
        Target(a, name);
        a.AddComponent<Outline>().enabled = false;
        a.AddComponent<TutorialHighlighter>();
    }

    // The tutorial's one wave: two goblins, then the magnet, police and shield goblins, each far enough behind the last
    // for its step to be read (the spawner waits out the pause each one brings).
    static WaveData[] Waves()
    {
        var w = Asset<WaveData>("TutorialWave");
        EnemySpawnData One(EnemyBase e, int count, float after) => new EnemySpawnData { enemyPrefab = e, count = count, spawnDelay = 1, spawnInterval = after, fixedPortalIndex = 0 };
        w.enemies = new[] { One(Prefabs.Enemy<Goblin>("Goblin", 30, 2, 5), 2, 1), One(Prefabs.EnemyKind<MagnetEnemy>(), 1, 6),
            One(Prefabs.EnemyKind<PoliceEnemy>(), 1, 6), One(Prefabs.EnemyKind<MagEnemy>(), 1, 1) };
        return new[] { w };
    }

    static TutorialStepSO Steps(out TutorialStepSO last)
    {
        TutorialStepSO first = null, prev = null;
        // A button step moves on through its alternate step on the "ProceedButton" event; so does an event-with-button
        // step once its alternate condition's event has shown the button.
        void Step(string text, TriggerType trigger = TriggerType.ProceedButton, string evt = "", string target = "", string alt = "", PromptPosition at = PromptPosition.Center)
        {
            var s = Asset<TutorialStepSO>("Step" + text);
            s.title = ""; s.dialogText = text; s.triggerType = trigger; s.requiredEvent = evt;
            s.targetID = target; s.alternateCondition = trigger == TriggerType.ProceedButton && target != "EndLevel" ? "ProceedButton" : alt; s.promptPosition = at;
            if (prev != null) { prev.nextStep = s; if (prev.alternateCondition != "") prev.alternateStep = s; } else first = s;
            prev = s;
        }
        void On(string evt, string text, string target = "", PromptPosition at = PromptPosition.TopRight) => Step(text, TriggerType.Event, evt, target, at: at);
        Step("Welcome, miner!");                                                                              // 1
        Step("Goblins are coming for your mine.");                                                            // 2
        Step("Move with W A S D.", TriggerType.EventShowButton, alt: "PressWASD", at: PromptPosition.BottomLeft); // 3
        On("MiningArea", "Walk to the mining area.", "MiningArea");                                           // 4
        On("CombatArea", "Walk to the combat area.", "CombatArea", PromptPosition.BottomRight);               // 5
        Step("Mine by day, fight by night.");                                                                 // 6
        Step("This is your base.", target: "Base");                                                           // 7
        Step("Each goblin that reaches it costs a life.");                                                    // 8
        Step("Goblins come out of the portals.", target: "Portal");                                           // 9
        Step("They walk to your base.");                                                                      // 10
        Step("Rocks hold gold and gems.", target: "TutorialBlock");                                           // 11
        Step("Your workers dig them in the mining area.", target: "MiningArea");                              // 12
        Step("Your towers stand in the combat area.", target: "CombatArea");                                  // 13
        Step("Dug rocks may hold a chest.");                                                                  // 14
        Step("Chests give power-ups.");                                                                       // 15
        On("PowerUpSelected", "Pick a power-up.");                                                            // 16: the cards
        Step("Your power-ups show here.");                                                                    // 17: the last one lit
        On("QueueWorker", "Hire a digger.");                                                                  // 18: the digger card
        On("BlockDug", "Your digger digs its first rock.");                                                   // 19: sent to the first block
        On("QueueRock", "Click a rock to dig it.", "Rock");                                                   // 20
        On("SpawnWorker", "Hire a collector to carry the gold home.");                                        // 21: the collector card
        Step("Mining lasts until the timer runs out.");                                                       // 22
        On("CombatArea", "Go back to the combat area.", "CombatArea");                                        // 23: a 10 s mining phase
        On("stopTime", "An angry goblin! Watch your lives.");                                                 // 24: Preparing, the goblin, the pause
        Step("Each goblin that gets through takes one.");                                                     // 25
        Step("This shows the coming wave.");                                                                  // 26: the wave icon lit
        On("BuildTower", "Build a junk tower in the combat area.");                                           // 27: 3 gold, the junk tower card
        Step("Towers shoot the goblins in their range.");                                                     // 28
        Step("Towers get better with upgrades.");                                                             // 29: build mode left
        On("UpgradeTower", "Click your tower and upgrade it.");                                               // 30: only the first special
        On("CombatStart", "Start the combat.");                                                               // 31: the Start Combat button
        On("Shoot", "Click to shoot.");                                                                       // 32: the wave holds
        On("MagnetGoblin", "Hold them off!");                                                                 // 33
        On("stopTime", "A magnet goblin!");                                                                   // 34
        Step("It pulls your bullets away.");                                                                  // 35
        On("PoliceGoblin", "Keep shooting!");                                                                 // 36
        On("stopTime", "A police goblin!");                                                                   // 37
        Step("It stops your towers for a while.");                                                            // 38
        On("ShieldGoblin", "Keep shooting!");                                                                 // 39
        On("stopTime", "A shield goblin! Its shield stops your shots.");                                      // 40
        On("stopTime", "Your trap car is charged.");                                                          // 41: a pause, the car charges
        Step("It runs over the goblins in its way.");                                                         // 42
        On("ReleaseTrap", "Click the trap car to release it.", "TrapCar");                                    // 43
        On("WaveFinish", "Clear the wave.");                                                                  // 44
        Step("Well done!", target: "EndLevel");                                                               // 45: any event ends it
        last = prev;
        return first;
    }
}
