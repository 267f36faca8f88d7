using UnityEngine;

[CreateAssetMenu(menuName = "Tutorial/Step")]
public class TutorialStepSO : ScriptableObject
{
    public string title; // rare to use, leave it empty until top content required
    public Sprite icon; // same too, reare
    [TextArea] public string dialogText; // sentence shown at popup

    /// <summary>
    /// Compared against names passed to OnEventTriggered, such as "SelectTower".
    /// </summary>
    public string requiredEvent; // game manager will fire this code words when codition met to move to next step
    public string targetID; // to createfocus on only an specific tower/element, not inide TutorialTarget script and setup the ID
    /// <summary>
    /// Filled at runtime by matching targetID with a TutorialTarget in the scene.
    /// </summary>
    [HideInInspector] public GameObject objectToHighlight; // save the connected gameObject, dont set in the Inspector

    public TutorialStepSO nextStep;
    public TutorialStepSO alternateStep;  // if conditions meet should bypass this then call this 
    public string alternateCondition;

    public TriggerType triggerType;

    public PromptPosition promptPosition;

    public KeyCode requiredKey;

    public string areaTag;

    public float timer = 1f; // 1 sec by default
}
