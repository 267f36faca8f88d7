/*
 * Swing trap turns off its own collider while the swing and lever animations play, turns it back
 * on at reset, and points its progress UI at the lever transform.
 */
using UnityEngine;

public class SwingTrap : TrapBase
{
    [SerializeField] private Transform leaver;
    public override void action()
    {
        base.action();
       
            

        this.gameObject.GetComponent<Collider>().enabled = false;
        foreach (Animator animator in anim)
        {
            animator.Play("Swinging");
            animator.Play("Lever");
        }
           
    }

    public override void ResetSpike()
    {
        base.ResetSpike();
        this.gameObject.GetComponent<Collider>().enabled = true;
    }


    public override void Percent()
    {
        base.Percent();

        UpdateTargetUI(leaver);
    }
}
