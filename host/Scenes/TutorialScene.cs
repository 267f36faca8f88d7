// Scene 1's addition to the level: the TutorialManager with its prompt panel and proceed button, a chain of steps
// (TutorialStepSO), one for each kind of trigger, numbered as the code compares them (3 move, 4 and 5 the arrow to the
// mining and combat areas), the last ending the tutorial; and the two areas as tutorial targets and area triggers.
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
        Set(tm, "blocksInTutorial", new System.Collections.Generic.List<Block>());
        Set(tm, "angryEnemy", Prefabs.Enemy<AngryEnemy>("AngryEnemy", 80, 1.8f, 8, 10));
        Fill(tm.gameObject);
        Area("MiningArea", new Vector3(0, 0, -10), PhaseManager.Phase.Mining);
        Area("CombatArea", new Vector3(6, 0, 4), PhaseManager.Phase.Defending);
    }

    // LevelScene's area object, placed, tagged, with a trigger box, a TutorialTarget and its highlighter.
    static void Area(string name, Vector3 at, PhaseManager.Phase phase)
    {
        var a = GameObject.Find(name);
        a.tag = name;
        a.transform.position = at;
        var box = a.AddComponent<BoxCollider>();
        box.isTrigger = true; box.size = new Vector3(6, 2, 4);
        a.AddComponent<PhaseAreaTrigger>().triggerPhase = phase;
        a.AddComponent<TutorialTarget>().targetID = name;
        a.AddComponent<Outline>().enabled = false;
        a.AddComponent<TutorialHighlighter>();
    }

    static TutorialStepSO Steps(out TutorialStepSO last)
    {
        TutorialStepSO first = null, prev = null;
        void Step(string text, TriggerType trigger, string evt = "", KeyCode key = KeyCode.None, float timer = 1f, string area = "", string target = "", string alt = "", PromptPosition at = PromptPosition.Center)
        {
            var s = Asset<TutorialStepSO>("Step" + text);
            s.title = ""; s.dialogText = text; s.triggerType = trigger; s.requiredEvent = evt; s.requiredKey = key; s.timer = timer;
            s.areaTag = area; s.targetID = target; s.alternateCondition = alt; s.promptPosition = at;
            if (prev != null) { prev.nextStep = s; if (prev.alternateCondition != "") prev.alternateStep = s; } else first = s;
            prev = s;
        }
        // A button step moves on through its alternate step on the "ProceedButton" event; so does an event-with-button
        // step once its alternate condition's event has shown the button.
        Step("Welcome, miner!", TriggerType.ProceedButton, alt: "ProceedButton");
        Step("Turn the camera with Q.", TriggerType.InputKey, key: KeyCode.Q, at: PromptPosition.TopLeft);
        Step("Move with W A S D.", TriggerType.EventShowButton, alt: "PressWASD", at: PromptPosition.BottomLeft);
        Step("Walk to the mining area.", TriggerType.Event, evt: "MiningArea", target: "MiningArea", at: PromptPosition.TopRight);
        Step("Walk to the combat area.", TriggerType.Area, area: "CombatArea", target: "CombatArea", at: PromptPosition.BottomRight);
        Step("Look around.", TriggerType.Timer, timer: 2f);
        Step("Well done!", TriggerType.ProceedButton, target: "EndLevel");
        last = prev;
        return first;
    }
}
