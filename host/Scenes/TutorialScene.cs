// Scene 1's addition to the level: the TutorialManager with its prompt panel and proceed button, and a chain of
// steps (TutorialStepSO), one for each kind of trigger, the last ending the tutorial.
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
    }

    static TutorialStepSO Steps(out TutorialStepSO last)
    {
        TutorialStepSO first = null, prev = null;
        void Step(string text, TriggerType trigger, string evt = "", KeyCode key = KeyCode.None, float timer = 1f, string area = "", string target = "")
        {
            var s = Asset<TutorialStepSO>("Step" + text);
            s.title = ""; s.dialogText = text; s.triggerType = trigger; s.requiredEvent = evt; s.requiredKey = key; s.timer = timer;
            s.areaTag = area; s.targetID = target; s.alternateCondition = ""; s.promptPosition = PromptPosition.Center;
            if (prev != null) prev.nextStep = s; else first = s;
            prev = s;
        }
        Step("Welcome, miner!", TriggerType.ProceedButton);
        Step("Move with W A S D.", TriggerType.InputKey, key: KeyCode.W);
        Step("Look around.", TriggerType.Timer, timer: 2f);
        Step("Walk into the mining area.", TriggerType.Area, area: "MiningArea");
        Step("Ready for the next part?", TriggerType.EventShowButton, evt: "ProceedButton");
        Step("Survive the wave.", TriggerType.Event, evt: "WaveFinish", target: "EndLevel");
        last = prev;
        return first;
    }
}
