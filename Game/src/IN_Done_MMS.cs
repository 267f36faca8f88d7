/*
 * When IN_Done_MM is called, sets the Animator bools "Triggered IN" and "Normal" to true.
 */
using UnityEngine;

public class IN_Done_MMS : MonoBehaviour
{
    public Animator animator;

    public void IN_Done_MM()
    {
        animator.SetBool("Triggered IN", true);
        animator.SetBool("Normal", true);
    }
}
