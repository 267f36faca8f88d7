/*
 * Steps an Animator through four chef states, one per left mouse click.
 */
using UnityEngine;

public class ChefAnimationCycler : MonoBehaviour
{
    public Animator animator;
    private string[] animationNames = { "Walk", "WalkShield", "Throw", "Death" };
    private int currentIndex = 0;

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // The index moves before playing, so the first click plays "WalkShield"; after "Death"
            // it wraps to "Walk".
            currentIndex = (currentIndex + 1) % animationNames.Length;
            animator.Play(animationNames[currentIndex]);
        }
    }
}
