/*
 * Keeps one scene-wide instance that turns every assigned highlight image on or off together.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HealthbarUIController : MonoBehaviour
{ 
    public static HealthbarUIController Instance;
    [SerializeField] private List<Image> highlights;
    private void Awake()
    {
        // The first instance to wake claims Instance, and any later copy logs an error and
        // destroys its GameObject.
        if (Instance == null)
            Instance = this;
        else
        {
            Debug.LogError("WTF");
            Destroy(this.gameObject);
        }
    }

    public void ShowHighlight(bool value)
    {
        for (int i = 0; i < highlights.Count; i++)
        {
            highlights[i].enabled = value;
        }
    }
}
