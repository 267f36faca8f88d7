/*
 * Range trigger for a GrandTower or RecycleTower. Other colliders tagged "Tower" that enter get
 * the owner's handler added to their event, and exits remove it. When the range is destroyed, that
 * handler is removed from every TurretBase in the scene. Owners of other tower types leave all
 * events untouched.
 */
using UnityEngine;

public class ToCheckTowerIsBuildInRange : MonoBehaviour
{
    [SerializeField]private TurretBase myTower;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Tower"))
        {
            TurretBase otherTower = other.GetComponent<TurretBase>();

            if (otherTower && otherTower != myTower)
            {
                // The cast yields null for other types and Unity treats that as false; GrandTower
                // is checked first.
                if (myTower as GrandTower)
                {                    
                    // Enter and exit must pair; a tower leaving without an exit event keeps this
                    // subscription until this range goes.
                    otherTower.FeedGrandTower += (myTower as GrandTower).FeedMe;
                }
                else if (myTower as RecycleTower)
                {
                    Debug.LogError("New Tower Builded in my range!");
                    // Subscribes the recycle refund to this tower's AddBonusToRecycleTower event.
                    other.GetComponent<TurretBase>().AddBonusToRecycleTower += (myTower as RecycleTower).RefundNearbyExplodingTowers;                                     
                }
                
            }
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Tower"))
        {
            TurretBase otherTower = other.GetComponent<TurretBase>();

            if (otherTower && otherTower != myTower)
            {
                if (myTower as GrandTower)
                {
                    otherTower.FeedGrandTower -= (myTower as GrandTower).FeedMe;
                }
                else if (myTower as RecycleTower)
                {
                    Debug.LogError("New Tower Builded in my range!");
                    other.GetComponent<TurretBase>().AddBonusToRecycleTower -= (myTower as RecycleTower).RefundNearbyExplodingTowers;
                }

            }
        }
    }
    // Going with its tower, the range takes that tower's handlers off the towers that stay.
    private void OnDestroy()
    {
        // Removing a delegate that was never added leaves a C# event unchanged, so sweeping all
        // towers is harmless for those never in range.
        foreach (TurretBase tower in FindObjectsOfType<TurretBase>())
        {
            if (myTower as GrandTower)
                tower.FeedGrandTower -= (myTower as GrandTower).FeedMe;
            else if (myTower as RecycleTower)
                tower.AddBonusToRecycleTower -= (myTower as RecycleTower).RefundNearbyExplodingTowers;
        }
    }
}
