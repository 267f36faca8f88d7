/*
 * Relays an onAttack call to DoAttack on the TurretBase found on this object's root.
 */
using UnityEngine;

public class applyAnimation : MonoBehaviour
{
   public void onAttack()
    {
        this.transform.root.GetComponent<TurretBase>().DoAttack();
    }
}
