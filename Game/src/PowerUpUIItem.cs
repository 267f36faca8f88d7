/*
 * Shows one applied power-up as an icon whose fill drains over its duration before the icon
 * destroys itself. Setup starts the countdown at once, or for combat power-ups leaves the fill
 * empty and waits on PhaseManager.OnPhaseChanged for Defending.
 */
using System.Collections;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;


public class PowerUpUIItem : MonoBehaviour
{
    [SerializeField] Image icon;
    [SerializeField] Image timerFill;

    private float duration;
    private bool waitForCombat;
    private bool combatStarted;
    private Image myHighlighter;
    public void Setup(Sprite powerUpSprite,float powerUpMultiplier , float powerUpDuration, bool startOnCombat,string translationKey)
    {
        icon.sprite = powerUpSprite;
        duration = powerUpDuration;
        waitForCombat = startOnCombat;
        timerFill.fillAmount = 1;
        var tooltipTrigger = gameObject.AddComponent<TooltipTrigger>();
        // The tooltip text uses the key "PowerUps/" plus the description, with {y} replaced by the
        // multiplier and {x} by the duration.
        tooltipTrigger.body = LocalizationManager.GetTranslation("PowerUps/"+translationKey).Replace("{y}",powerUpMultiplier.ToString()).Replace("{x}",powerUpDuration.ToString());
        if (waitForCombat)
        {
            timerFill.fillAmount = 0;
            PhaseManager.OnPhaseChanged += OnCombatStarted;
        }
        else StartCoroutine(TimerRoutine());

        // The last child's Image is the highlight that ShowHighlight toggles.
        myHighlighter = transform.GetChild(transform.childCount-1).GetComponent<Image>();
    }

    private void OnCombatStarted(PhaseManager.Phase phase)
    {
        // combatStarted and the unsubscribe keep the countdown from starting twice.
        if (!combatStarted&&phase==PhaseManager.Phase.Defending)
        {
            combatStarted = true;
            PhaseManager.OnPhaseChanged -= OnCombatStarted;
            StartCoroutine(TimerRoutine());
        }
    }

    IEnumerator TimerRoutine()
    {
        float timeLeft = duration;
        timerFill.fillAmount = 1;
        while (timeLeft > 0)
        {
            timeLeft -= Time.deltaTime;
            // Fill tracks the fraction left: with duration 15, after 7.5 seconds it reads 0.5; a
            // duration of 0 skips the loop and destroys the icon at once.
            timerFill.fillAmount = timeLeft / duration;
            yield return null;
        }

        Destroy(gameObject);
    }

    private void OnDestroy()
    {
        PhaseManager.OnPhaseChanged -= OnCombatStarted;
    }

    public void ShowHighlight(bool value)
    {
        if (myHighlighter)
        {
            myHighlighter.enabled = value;
        }
    }
}
