using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The power-up card picker. PowerUpManager pauses the game and hands it the cards to offer; the
/// card the player picks closes the picker and is applied through PowerUpManager.ApplyPowerUp.
/// </summary>
public class PowerUpUI : MonoBehaviour
{
    public static PowerUpUI Instance;

    /// <summary>
    /// The panel holding the cards; hidden until Show.
    /// </summary>
    [SerializeField] private GameObject panel;
    /// <summary>
    /// The card slots, filled in order; slots past the offered cards are hidden.
    /// </summary>
    public List<PowerUpButton> buttons = new List<PowerUpButton>();

    private void Awake()
    {
        Instance = this;
        if (panel != null)
            panel.SetActive(false);
    }

    /// <summary>
    /// In the tutorial every card starts locked; TutorialManager unlocks the one it wants picked.
    /// </summary>
    public void Show(List<PowerUpData> powerUps)
    {
        if (panel != null)
            panel.SetActive(true);

        bool locked = TutorialManager.Instance != null;
        for (int i = 0; i < buttons.Count; i++)
        {
            if (i < powerUps.Count)
            {
                buttons[i].gameObject.SetActive(true);
                buttons[i].Setup(powerUps[i], !locked);
            }
            else
            {
                buttons[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Called by a card when clicked. The picker closes first, so the power-up's own UI (its
    /// icon, the weapon) shows over a clear screen.
    /// </summary>
    public void PickPowerUp(PowerUpData powerUp)
    {
        for (int i = 0; i < buttons.Count; i++)
            buttons[i].ResetCard();
        if (panel != null)
            panel.SetActive(false);

        PowerUpManager.Instance.ApplyPowerUp(powerUp);

        if (TutorialManager.Instance != null)
            TutorialManager.Instance.OnEventTriggered("PowerUpSelected");
    }
}
