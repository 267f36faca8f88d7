/*
 * Closes the built application on Escape. In the editor, Application.Quit has no effect.
 */
using UnityEngine;

public class Quit : MonoBehaviour
{
    void Start()
    {
        
    }

    
    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }
}
