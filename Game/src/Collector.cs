/*
 * Drives a gatherer unit through a two-leg cycle: while idle it asks CollectorBase.Instance each
 * frame for the next free mineral, walks to it, picks it up, then walks back to the base to credit
 * the economy. The flags isCollecting and isDroping choose which leg runs. MoveToTarget sets
 * isDroping on pickup, and MoveToBase clears both on deposit, so the unit is idle again. Movement
 * uses myTargetSetter and myAIPath from UnitBase, and maxSpeed is restored whenever a leg finds it
 * at 0. Instances sit in CollectorManager.allCollectors while enabled so that timed boosts can
 * reach them.
 */
using Pathfinding;
using TMPro;
using UnityEngine;


public class Collector : UnitBase
{
    [SerializeField]
    Mineral targetMineral;

    [SerializeField]
    bool isCollecting = false;
    [SerializeField]
    bool isDroping = false;

    /// <summary>
    /// Scales Gold pickups only; CollectorManager multiplies and divides it for timed boosts, and
    /// UpgrateCollectorCapacity raises it.
    /// </summary>
    public float goldDepositMultiplier = 1;

    /// <summary>
    /// Type of the carried load, kept after the Mineral is destroyed so MoveToBase can still credit
    /// it.
    /// </summary>
    Mineral.MineralType currentType;

    [SerializeField]
    int amountToAdd;

    private void OnEnable()
    {
        CollectorManager.allCollectors.Add(this);
    }

    private void OnDisable()
    {
        CollectorManager.allCollectors.Remove(this);
    }
    // Start is called once before the first execution of Update after the MonoBehaviour is created
    public override void Start()
    {
        base.Start();
        // Set once here, so later changes to speed do not reach the animator.
        animator.SetFloat("Speed", speed / 2);
    }

    // Update is called once per frame
    public override void Update()
    {
        base.Update();
        if (!isCollecting && !isDroping)
        {
            // A null result leaves the unit idle, and the query repeats next frame.
            targetMineral = CollectorBase.Instance.GetNextAvailableMineral();
            if (targetMineral != null)
            {
                isCollecting = true;
                animator.SetBool("haveTarget", true);
            }
            else
            {
                animator.SetBool("haveTarget", false);
            }
        }
        else
        {
            // Drop-off is checked first because isCollecting stays true during the return leg.
            if (isDroping)
                MoveToBase();
            else if (targetMineral != null)
                MoveToTarget();
            
        }
    }

    public void UpgrateCollectorCapacity(int indexInList)
    {
        // The added amount is computed from the current multiplier, so each upgrade builds on the
        // earlier ones.
        goldDepositMultiplier += PowersSclles.Percentage(goldDepositMultiplier, PowersSclles.PlayerPower[indexInList].power.PowerValue);
    }

    void MoveToTarget()
    {
        if (targetMineral != null && !PauseMenuManager.GameIsPause)
        {
            myTargetSetter.target = targetMineral.transform;
            if(myAIPath.maxSpeed == 0)
                myAIPath.maxSpeed = speed;


            // Pickup happens within 1 unit. A Gold amount is scaled and then truncated, so 7 at
            // multiplier 1.5 gives 10 (10.5 cast to int).
            if (Vector3.Distance(transform.position, targetMineral.transform.position) < 1f)
            {
                if (targetMineral.Type == Mineral.MineralType.Gold)
                {
                    amountToAdd = (int)(targetMineral.amount * goldDepositMultiplier);
                }
                else
                {
                    amountToAdd = targetMineral.amount;
                }

                isDroping = true;
                CollectorBase.Instance.RemoveMineral(targetMineral);
                // Read before targetMineral is cleared two lines below, since the reference is
                // gone after that.
                currentType = targetMineral.Type;
                Destroy(targetMineral.gameObject);
                targetMineral = null;
                // Zeroed so that MoveToBase finds 0 and restores speed once the target switches to
                // the base.
                myAIPath.maxSpeed = 0;

                // Child slots 1 to 4 show the carried load per type, and MoveToBase hides all four
                // on deposit.
                if (currentType == Mineral.MineralType.Gem)
                {
                    transform.GetChild(1).gameObject.SetActive(true);
                }else if (currentType == Mineral.MineralType.Gold)
                {
                    transform.GetChild(2).gameObject.SetActive(true);
                }
                else if (currentType == Mineral.MineralType.Tech)
                {
                    transform.GetChild(3).gameObject.SetActive(true);
                }
                else if (currentType == Mineral.MineralType.Coal)
                {
                    transform.GetChild(4).gameObject.SetActive(true);
                }
            }
        }
        else if (PauseMenuManager.GameIsPause)
        {
            // Halts the unit while paused; the first unpaused call restores speed because maxSpeed
            // is 0.
            myAIPath.maxSpeed = 0;
        }

    }

    void MoveToBase()
    {
        if (isDroping)
        {
            myTargetSetter.target = CollectorBase.Instance.transform;
            if (myAIPath.maxSpeed == 0)
                myAIPath.maxSpeed = speed;

            // The deposit radius of 1.4 is wider than the 1 used for minerals.
            if (Vector3.Distance(transform.position, CollectorBase.Instance.transform.position) < 1.4f)
            {
                // Credits under the enum name, so Gold becomes the string "Gold".
                EconomyManager.Instance.AddMineral(currentType.ToString(), amountToAdd);
                amountToAdd = 0;
                targetMineral = null;
                isCollecting = false;
                isDroping = false;

                transform.GetChild(1).gameObject.SetActive(false);
                transform.GetChild(2).gameObject.SetActive(false);
                transform.GetChild(3).gameObject.SetActive(false);
                transform.GetChild(4).gameObject.SetActive(false);
            }
        }

    }

}
