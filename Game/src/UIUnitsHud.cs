/*
 * Keeps one persistent UIUnitsHud: a later duplicate destroys its GameObject, and the survivor
 * creates the empty uiForTowers list in Awake, so the list is null until then.
 */
using CartoonFX;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIUnitsHud : MonoBehaviour
{
    public static UIUnitsHud Instance { get; private set; }

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        else
        {
            Instance = this;
        }

        DontDestroyOnLoad(gameObject);

        uiForTowers = new List<WorldToUI>();
    }

    public List<WorldToUI> uiForTowers;
}
