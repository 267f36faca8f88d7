/*
 * Lets a goblin that fell off a stack get back up. StartRecover schedules Recover 1.5 seconds
 * later, which clears the falling animation, restarts pathing and the box collider, and removes
 * this component two seconds after that.
 */
using UnityEngine;

public class GoblinRecover : MonoBehaviour
{
    private Animator animator;
    private Goblin goblin;

    private void Awake()
    {
        animator = GetComponentInChildren<Animator>();
        goblin = GetComponent<Goblin>();
    }

    public void StartRecover()
    {
        Invoke(nameof(Recover), 1.5f);
    }

    private void Recover()
    {
        if (animator == null) return;

        animator.SetBool("Falling", false);
        animator.SetBool("Moving", true);

        goblin.GetMyAIPath().canMove = true;

        GetComponent<BoxCollider>().enabled = true;

        print(animator.gameObject.transform.position + animator.gameObject.name);

        Destroy(this, 2);
    }

}
