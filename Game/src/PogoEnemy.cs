/*
 * A hopping enemy driven by animation events. Each jump end stuns it and counts the hop, each jump
 * start unstuns it, and after three short hops Move asks for a long jump.
 */
using UnityEngine;

public class PogoEnemy : EnemyBase
{
    // Private vars
    [HeaderAttribute("Pogo Vars")]
    private bool isJumping = false;
    private int jumpCounter = 0;

    public override void Awake()
    {
        base.Awake();

        animator = GetComponent<Animator>();
    }

    protected override void Move()
    {
        if (isGrounded)
        {
            // The counter resets only when the long jump starts, so until then every grounded
            // frame keeps triggering JumpLong instead of Jump.
            if(jumpCounter >= 3)
            {
                animator.SetTrigger("JumpLong");
                return;
            }

            animator.SetTrigger("Jump");
        }
    }


    public override void Die()
    {
        base.Die();
        Destroy(gameObject, disappearAfter);
    }

    private void ResetJump()
    {
        isJumping = false;
    }

    #region Animations

    public void JumpAnimationStart()
    {
        UnStun();
    }

    public void LongJumpAnimationStart()
    {
        UnStun();

        if(jumpCounter >= 3)
        {
            jumpCounter = 0;
        }
    }

    public void JumpAnimationEnd()
    {
        Stun();

        jumpCounter++;
    }

    public void LongJumpAnimationEnd()
    {
        Stun();
    }
    #endregion
}
