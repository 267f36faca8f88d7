/*
 * Keeps a single persistent HUD across scenes that holds an initially empty list of tower UI
 * elements, and starts hidden until something activates it.
 */
using System.Collections.Generic;
using UnityEngine;



public class GambleUnitsHud : MonoBehaviour
{
    public static GambleUnitsHud Instance { get; private set; }
    public List<WorldToUI> uiForTowers;
    [SerializeField] public Canvas myCanvas;
    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
        uiForTowers = new List<WorldToUI>();
        gameObject.SetActive(false);
    }
}
