/*
 * Each left click plays the next of four animator states by name, wrapping after Death, so the
 * first click plays StartStop.
 */
using UnityEngine;

public class PoliceAnimationCycler : MonoBehaviour
{
    public Animator animator;
    string[] animationNames = { "Walk", "StartStop", "Stop", "Death" };
    int currentIndex = 0;
    
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            currentIndex = (currentIndex + 1) % animationNames.Length;
            animator.Play(animationNames[currentIndex]);
        }
    }
}
