using UnityEngine;
using Pathfinding;
using DG.Tweening;
using GimmeInstancedHealthBars;

/// <summary>
/// Looter: walks to the next free mineral, carries it back to the portal and drops it if killed on
/// the way. AIPath and AIDestinationSetter drive its movement.
/// </summary>
[RequireComponent(typeof(AIPath))]
[RequireComponent(typeof(AIDestinationSetter))]



public class looterEnemy : EnemyBase
{
    // Private vars
    [SerializeField] private Mineral targetMineral; // The target loot (mineral

    [SerializeField] private bool isStealing;
    [SerializeField] private bool isEscaping;

    [SerializeField] private Mineral.MineralType currentType;
    [SerializeField] private int amountToSteal;

    private Transform portal;

    [HeaderAttribute("Looter Vars")]
    public float looterSpeed = 1f;
    [SerializeField] private bool isSpotted = false;
    [SerializeField] private float spottedReactionDuration = 1f;


    /// <summary>
    /// Must be called before the looter does anything, because Update returns at once while portal
    /// is null.
    /// </summary>
    public void setEscapeToPortalPoint(Transform portalPoint)
    {
        portal = portalPoint;
    }













    public GameObject droppedGemPrefab;
    public GameObject droppedGoldPrefab;
    public GameObject droppedTechPrefab;


    private bool hadTarget = false;

    public override void Update()
    {
        // Nothing runs without a portal, not even the shrink below.
        if (portal == null) {
            return;
        }




        // The shrink runs before the dead check because it starts after Die. The looter slides
        // toward the portal at 0.5 units per second and scales out once within 0.5 units.
        if (isScalingDown)
        {

            transform.position = Vector3.MoveTowards(transform.position, portal.position, 0.5f * Time.deltaTime);

            if (Vector3.Distance(transform.position, portal.position) < 0.5f)
            {
                // Cleared first so the scale tween starts only once.
                isScalingDown = false;
                MoveScaleDestory();
            }
        }


        // If the enemy is dead or stunned, do nothing
        if (IsDead() || isStuned) return;

        // Start stealing if not currently doing so
        if (!isStealing && !isEscaping) FindTargetMineral();
        else if(isEscaping) EscapeToBase();



        // Move to the target loot if found
        if (targetMineral != null)
        {
            MoveToTargetMineral();
            return;
        }

        // Once a target has ever been assigned and is now null, the looter heads for the portal
        // (an escaping looter already did above).
        if (hadTarget && targetMineral == null && !isEscaping) EscapeToBase();
    }

    #region Private Funcs
    /// <summary>
    /// With no free mineral it waits one second, then retreats to the portal and dies without loot.
    /// Update calls this every frame while idle, so several delayed calls can overlap; each one
    /// gives up if the looter has since been destroyed or found a mineral.
    /// </summary>
    private async void FindTargetMineral()
    {
        // Find the nearest mineral loot in the range
        targetMineral = CollectorBase.Instance.GetNextAvailableMineral();
        if (targetMineral != null)
        {
            isStealing = true;
            amountToSteal = targetMineral.amount;
            hadTarget = true;
        }
        else
        {
            await System.Threading.Tasks.Task.Delay(1000);
            if (this == null || isStealing || isEscaping) return;

            // not Get Target but destroy due to wait out
            isScalingDown = true;
            // Setting isScalingDown before Die makes Die skip the drop and the portal close. The
            // shrink in Update closes the portal instead.
            myTargetSetter.target = portal;
            if (myAIPath)
            {
                myAIPath.maxSpeed = 0;
                myAIPath.enabled = false;
            }
            Die();

        }
    }

    // After Spot
    void StartRunningAfterSpot()
    {
        // Runs after the spotted reaction delay. A spotted looter moves at twice looterSpeed.
        myAIPath.maxSpeed = looterSpeed * 2f;
        animator.SetBool("isRunning", true);
        animator.SetBool("isWalking", false);
        // If carrying stolen loot, escape with it
        if (targetMineral != null && isGrabed)
        {
            isEscaping = true;
            isStealing = false;
        }

        if(dustParticles != null && !dustParticles.isPlaying)
        {
            dustParticles.Play();
        }
    }

    public void OnSpotted()
    {
        // Spotting happens once, and later calls are ignored.
        if (isSpotted) return;
        isSpotted = true;

        // Stop Speed during spotting triger transitions 

        myAIPath.maxSpeed = 0;
        animator.SetTrigger("spotted");


        Invoke(nameof(StartRunningAfterSpot), spottedReactionDuration);
    }



    // Move the enemy towards the target mineral and steal it if close enough
    private void MoveToTargetMineral()
    {
        if (targetMineral == null) return;

        // Set the target mineral
        myTargetSetter.target = targetMineral.transform;
        // Once spotted, this leaves the faster spotted speed in place.
        if (!isSpotted)
        {
            myAIPath.maxSpeed = looterSpeed;
            animator.SetBool("isWalking", true);
        }


        // If close to the mineral, steal it
        if (Vector3.Distance(transform.position, targetMineral.transform.position) < 0.3f)
        {
            currentType = targetMineral.Type;
            amountToSteal = targetMineral.amount;
            // Removed from the collector before Destroy, so the collector no longer lists it.
            CollectorBase.Instance.RemoveMineral(targetMineral);


            Destroy(targetMineral.gameObject);
            targetMineral = null;

            // Show the stolen mineral
            ShowStolenItem(currentType);


            // Start running with the Loot
            isEscaping = true;
            isStealing = false;
            isGrabed = true;


            //  ensure is on
            myAIPath.maxSpeed = isSpotted ? looterSpeed * 2f : looterSpeed * 1.5f;
            animator.SetBool("isRunning", true);
            animator.SetBool("isWalking", false);
        }
    }

    // Escape to the portal with the stolen mineral
    private void EscapeToBase()
    {
        myTargetSetter.target = portal;

        // If the enemy reaches the portal, hand over the loot
        if (Vector3.Distance(transform.position, portal.position) < 1f)
        {
            EconomyManager.Instance.AddMineral(currentType.ToString(), amountToSteal);

            // Set before Die so Die skips the drop, and the shrink in Update finishes the looter.
            isScalingDown = true;

            myTargetSetter.target = portal;

            myAIPath.maxSpeed = 0;
            myAIPath.enabled = false;


            Die();


            return;
        }
    }

    /// <summary>
    /// Relies on a fixed child order: 0 dust, 1 gem, 2 gold, 3 tech. The shown item bobs 0.5 units
    /// over 0.4 seconds, looping forever.
    /// </summary>
    private void ShowStolenItem(Mineral.MineralType type)
    {
        Transform brokenObject = null;

        // child index 0 is the dust
        if (type == Mineral.MineralType.Gem)
            brokenObject = transform.GetChild(1); // gem broken
        else if (type == Mineral.MineralType.Gold)
            brokenObject = transform.GetChild(2); // gold broken
        else if (type == Mineral.MineralType.Tech)
            brokenObject = transform.GetChild(3); // tech broken

        if (brokenObject != null)
        {
            brokenObject.gameObject.SetActive(true);


            brokenObject.DOLocalMoveY(brokenObject.localPosition.y + 0.5f, 0.4f)
            .SetLoops(-1, LoopType.Yoyo) // Infinite yoyo
            .SetEase(Ease.InOutSine);    // Smooth motion
        }
    }



    public override void Die()
    {
        Debug.LogError("Die here and die is: " + isDie);
        // Repeat calls return early once dead.
        if (IsDead()) { return; }

        isDie = true;
        Debug.LogError("is scaling down: " + isScalingDown + " is escaping: " + isEscaping + " and is stealing: " + isStealing );
        // This branch covers a looter killed in the field while stealing or escaping. It drops any
        // carried loot, closes the portal and is destroyed after disappearAfter.
        if (!isScalingDown)
        {
            if (isEscaping || isStealing) // Has Stole Something
            {
                // Disable the hitbox zone

                transform.GetChild(1).gameObject.SetActive(false);
                DropStolenItem();
                animator.speed = 1.0f;

                animator.SetBool("IsDead", true);

                // Close Portal
                if (portal) portal.GetComponent<LotterPortal>()?.ClosePortalAndDestroy();


                // Start Die Animations 
                Stun();

                Destroy(gameObject, disappearAfter);
            }
        }
        // These run on every death path, including the hand-over at the portal.
        GetComponent<BoxCollider>().enabled = false;

        dustParticles?.Stop();

        controller.RemoveHealthbar(healthbarData);
    }

    private void DropStolenItem()
    {
        // A looter still walking to its target has nothing to drop.
        if (!isGrabed) return;

        GameObject prefabToDrop = null;

        switch (currentType)
        {
            case Mineral.MineralType.Gem:
                prefabToDrop = droppedGemPrefab;
                break;
            case Mineral.MineralType.Gold:
                prefabToDrop = droppedGoldPrefab;
                break;
            case Mineral.MineralType.Tech:
                prefabToDrop = droppedTechPrefab;
                break;
            default:
                prefabToDrop = null;
                break;
        }

        if (prefabToDrop != null)
        {
            Instantiate(prefabToDrop, transform.position, Quaternion.identity);
        }
    }



    #region Particles
    [SerializeField] private ParticleSystem dustParticles;
    #endregion


    #region Animations
    private bool isGrabed = false;

    private bool isScalingDown = false;
    /// <summary>
    /// The portal closes and the looter is destroyed only after the 0.8 second shrink ends.
    /// </summary>
    private void MoveScaleDestory()
    {
        transform.DOScale(Vector3.zero, 0.8f).OnComplete(() =>
        {
            if (portal) portal.GetComponent<LotterPortal>()?.ClosePortalAndDestroy();

            Destroy(gameObject);
        });
    }
    #endregion
    #endregion
}
