/*
 * Steps an Animator through four named states, one per left mouse click.
 */
using UnityEngine;

public class AnimationCycler : MonoBehaviour
{
    public Animator animator;
    private string[] animationNames = { "Walk","Dead","Flag Waving", "Flag Fall"};
    private int currentIndex = 0;

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // The index moves before playing, so the first click plays "Dead"; from index 3 the
            // modulo wraps back to 0.
            currentIndex = (currentIndex + 1) % animationNames.Length;
            animator.Play(animationNames[currentIndex]);
        }
    }
}
