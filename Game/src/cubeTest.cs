/*
 * Test component. On Start it asks the PlayerPowerSclles on the same object to run slots 0 and 1,
 * each invoking OnAction only if unlocked. ChangeColor picks a random RGB color, and changeSize
 * doubles the scale each call.
 */
using UnityEngine;

public class cubeTest : MonoBehaviour
{
    public void ChangeColor()
    {
        gameObject.GetComponent<Renderer>().material.color = new Color(Random.Range(0,1f), Random.Range(0, 1f), Random.Range(0, 1f));
    }
    public void changeSize()
    {
        gameObject.transform.localScale = gameObject.transform.localScale * 2;
    }
    public void ChangeColorEvent()
    {
        gameObject.GetComponent<PlayerPowerSclles>().ChackingActivePowerByIndex(0);
    }
    public void changeSizeEvent()
    {
        gameObject.GetComponent<PlayerPowerSclles>().ChackingActivePowerByIndex(1);
    }
    void Start()
    {
        ChangeColorEvent();
        changeSizeEvent();
    }
}
