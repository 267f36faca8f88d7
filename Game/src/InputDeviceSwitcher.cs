/*
 * Holds gamepad and keyboard UI references, and its Update is empty.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class InputDeviceSwitcher : MonoBehaviour
{
    public GameObject gamepadUI;
    public GameObject keyboardUI;

    private void Update()
    {
       
    }
}
