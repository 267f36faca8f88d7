/*
 * A Scout picks dig targets only during the Mining phase and only when no TutorialManager exists.
 * Once blockSearchTimer runs out, it chooses a random undug, unhit block that has an empty
 * neighbor. Update steers toward CurrentBlock through myTargetSetter and myAIPath. Within 1.3
 * units the scout stops, starts the scanner coroutine and the RevealArea, and clears CurrentBlock.
 * It will not choose another block until SearchDone sets readyToSearchNewBlock again. The power
 * methods each add a PowersSclles.Percentage of speed, the search interval or the reveal radius.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Scout : UnitBase
{
    /// <summary>
    /// Unit responsible for scanning blocks and revealing underground map information.
    /// </summary>
    public Block CurrentBlock;
    private bool isSearching = false;
    public bool readyToSearchNewBlock = true;
    [SerializeField] private Scout_Scanner myScanner;
    public LayerMask blockLayer;
    public float revealDistance = 5f;
    public RevealArea myRecealArea;
    [SerializeField]private float timeBetweenBlockSearch = 2f;
    /// <summary>
    /// Starts at 0, so the first pick happens on the first eligible frame. It is reset only after a
    /// failed pick, so after a success the next pick comes right after SearchDone.
    /// </summary>
    private float blockSearchTimer;


    public override void Start()
    {
        base.Start();
        PlayRandomIdleAnimation();
        // Replaces any scanner set in the Inspector with the Scout_Scanner component on this
        // object.
        myScanner = GetComponent<Scout_Scanner>();
    }
    public void DoubleSpeed(int indexInList)
    {
        speed += PowersSclles.Percentage(speed, PowersSclles.PlayerPower[indexInList].power.PowerValue);
    }
    public void IncreaseTimeResounch(int indexInList)
    {
        timeBetweenBlockSearch += PowersSclles.Percentage(timeBetweenBlockSearch, PowersSclles.PlayerPower[indexInList].power.PowerValue);
    }
    public void IncreaseRevealDistance(int indexInList)
    {
        myRecealArea.maxRevealRadius += PowersSclles.Percentage(myRecealArea.maxRevealRadius, PowersSclles.PlayerPower[indexInList].power.PowerValue);
    }

    private void Update()
    {
        base.Update();

        // isSearching is true only briefly, because DoSearch clears CurrentBlock in the same call.
        // After that, readyToSearchNewBlock being false keeps Update from choosing a new block.
        if (CurrentBlock != null && !isSearching)
        {
            animator.SetBool("haveTarget", true);
            animator.SetBool("Digging", false);
            MoveToBlock();
        }
        if (CurrentBlock == null)
        {
            if (TutorialManager.Instance == null)
            {
                if (PhaseManager.Instance.currentPhase == PhaseManager.Phase.Mining)
                {
                    // Stays blocked until SearchDone, which is called from elsewhere, sets this
                    // back to true.
                    if (readyToSearchNewBlock == false)
                    {
                        return;
                    }
                    blockSearchTimer -= UnityEngine.Time.deltaTime;
                    if (blockSearchTimer <= 0)
                    {
                        Block newBlock = FindRandomAvailableBlock();
                        if (newBlock != null)
                        {
                            CurrentBlock = newBlock;
                            readyToSearchNewBlock = false;
                        }
                        else
                        {
                            // When no candidate exists, the scout waits timeBetweenBlockSearch
                            // seconds before trying again.
                            blockSearchTimer = timeBetweenBlockSearch;
                        }
                    }
                }
            }
        }
    }

    private void MoveToBlock()
    {
        if (CurrentBlock != null && IsStopMoving == false)
        {
            myTargetSetter.target = CurrentBlock.transform;
            // StartSearching sets maxSpeed to 0, so it is restored here when moving toward the
            // next block.
            if (myAIPath.maxSpeed == 0)
            {
                myAIPath.maxSpeed = speed;
            }
            float distanceToBlock = Vector3.Distance(transform.position, CurrentBlock.transform.position);
            if (distanceToBlock < 1.3f && IsStopMoving == false)
            {
                StartSearching();
            }
        }
    }

    private void StartSearching()
    {
        myAIPath.maxSpeed = 0;
        isSearching = true;
        animator.SetBool("Digging", true);
        DoSearch();
    }

    public void DoSearch()
    {
        // The scanner coroutine runs on the Scout, so it stops if this object is disabled.
        StartCoroutine(myScanner.SceneScanning());
        CurrentBlock = null;
        PlayRandomSearchingAnimation();
        myRecealArea.StartReveal();
    }

    public void PlayRandomIdleAnimation()
    {
        // The integer Random.Range excludes its upper bound, so this plays state "Idle0" or
        // "Idle1"; "Searching" below works the same way.
        int randomIdle = UnityEngine.Random.Range(0, 2);
        animator.Play("Idle" + randomIdle);
    }

    public void PlayRandomSearchingAnimation()
    {
        int randomSearching = UnityEngine.Random.Range(0, 2);
        animator.Play("Searching" + randomSearching);
    }

    public void SearchDone()
    {
        animator.SetBool("haveTarget", false);
        PlayRandomIdleAnimation();
        isSearching = false;
        readyToSearchNewBlock = true;
    }

    private Block FindRandomAvailableBlock()
    {
        List<Block> allBlocks = BlockManager.Instance.GetAllBlocks();

        // Builds the full candidate list on every attempt, so the cost grows with the number of
        // blocks.
        List<Block> candidates = allBlocks.FindAll(block =>
            block != null && !block.IsDug && !block.isHitted && block.HasEmptyNeighbor()
        );

        if (candidates.Count == 0)
            return null;
        int randomIndex = UnityEngine.Random.Range(0, candidates.Count);
        return candidates[randomIndex];
    }
}
