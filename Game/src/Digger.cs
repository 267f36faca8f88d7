/*
 * Drives one digging unit. Each frame it reveals blocks within revealDistance, and during the
 * Mining phase it claims the least-loaded unfinished tree from MiningManager, asks it for blocks,
 * walks to each block and digs it. When it has no tree it waits blockSearchTimer and then picks a
 * random exposed block. CurrentTree, CurrentBlock, isDigging and readyToSearchNewBlock together
 * decide which branch of Update runs. While enabled, the unit sits in DiggerManager.allDiggers, so
 * the manager's speed and digging boosts reach it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Digger : UnitBase
{
    public float revealDistance = 3f;
    /// <summary>
    /// Seconds between random block searches, and the value blockSearchTimer is refilled to
    /// whenever a block or tree is finished.
    /// </summary>
    [SerializeField] private float timeBetweenBlockSearch = 2f;
    /// <summary>
    /// Cleared when a random block is taken. This is how Update tells a tree-less digger whose
    /// block has vanished apart from one that is simply idle.
    /// </summary>
    public bool readyToSearchNewBlock = true;
    /// <summary>
    /// Multiplier sent to the animator's diggingSpeed parameter. It is raised by PowerDiggingSpeed
    /// and by the DiggerManager boosts, which divide it back out afterwards.
    /// </summary>
    public float diggingSpeed = 1f;

    /// <summary>
    /// True from StartDigging until the block breaks or the digger is found out of range. It
    /// switches Update between the walking branch and the facing branch.
    /// </summary>
    private bool isDigging = false;
    private float diggingTimer = 0f;
    /// <summary>
    /// Used only by SignTree and FindNextBlock to query BlockManager, and kept apart from
    /// CurrentTree.
    /// </summary>
    public int assignedTreeID;

    [SerializeField] private Transform pickaxeHead;
    [SerializeField] private ParticleSystem diggingPS;
    public LayerMask blockLayer;
    public bool allowHiding = false;
    public Block CurrentBlock;
    public BlockTree CurrentTree;
    /// <summary>
    /// True only for blocks handed out by CurrentTree.GetNextBlock, so DigBlock reports the first
    /// hit on such a block to its tree exactly once.
    /// </summary>
    private bool isFreshBlock = false;

    private float blockSearchTimer = 0f;

    private void OnEnable()
    {
        // DiggerManager copies this list when a boost starts and intersects it on reset, so a
        // disabled digger neither gets a new boost nor has one divided out.
        DiggerManager.allDiggers.Add(this);
    }
    private void OnDisable()
    {
        DiggerManager.allDiggers.Remove(this);
    }
    public override void Start()
    {
        base.Start();
        PlayRandomIdleAnimation();
        animator.SetFloat("diggingSpeed", diggingSpeed);
    }
    public void PowerDiggingSpeed(int indexInList)
    {
        // Adds the amount PowersSclles.Percentage returns for the chosen power's value, then
        // updates the animator so the dig animation speed follows.
        diggingSpeed += PowersSclles.Percentage(diggingSpeed, PowersSclles.PlayerPower[indexInList].power.PowerValue);
        animator.SetFloat("diggingSpeed", diggingSpeed);
    }
    // Update is called once per frame
    public override void Update()
    {
        base.Update();
        // OverlapSphere tests collider bounds, while the check below measures to the block's
        // transform centre. A block whose collider overlaps but whose centre lies beyond
        // revealDistance is only hidden, and only when allowHiding is set.
        Collider[] hits = Physics.OverlapSphere(transform.position, revealDistance, blockLayer);
        foreach (var hit in hits)
        {
            Block block = hit.GetComponent<Block>();
            if (block != null)
            {
                if (Vector3.Distance(transform.position, hit.transform.position) <= revealDistance)
                {
                    block.SetState(BlockState.Showin);
                }
                else if (allowHiding)
                {
                    block.SetState(BlockState.Hidden);
                }
            }
        }

        // ═══════════════════════════════════════════════════════════
        //  شغل المُنقِّب – فقط إذا ما عندو block
        // ═══════════════════════════════════════════════════════════
        if (CurrentBlock == null && PhaseManager.Instance.currentPhase == PhaseManager.Phase.Mining)
        {
            // التحقق من إكتمال الشجرة الحالية قبل كل شيء
            if (CurrentTree != null)
            {
                // تحقق موحّد: استخدم IsCompleted بدل currentBlockIndex
                if (CurrentTree.IsCompleted)
                {
                    // The tree is finished: release it and remove it from MiningManager.AllTrees
                    // so that no later search picks it, then go idle with a full search timer.
                    isDigging = false;
                    MiningManager.Instance.AllTrees.Remove(CurrentTree);
                    CurrentBlock = null;
                    CurrentTree = null;
                    readyToSearchNewBlock = true;
                    blockSearchTimer = timeBetweenBlockSearch;
                    PlayRandomIdleAnimation();
                }
            }
            else if (CurrentTree == null && !readyToSearchNewBlock)
            {
                // في حالة الحفر المستقل (ما عنده شجرة) والبلوك انكسر
                isDigging = false;
                // A random block became null without DigBlock resetting the flags, for example
                // because its object was destroyed; reset to idle the same way.
                CurrentBlock = null;
                CurrentTree = null;
                readyToSearchNewBlock = true;
                blockSearchTimer = timeBetweenBlockSearch;
                PlayRandomIdleAnimation();
            }

            // The animator flags are cleared on every frame spent without a block.
            animator.SetBool("haveTarget", false);
            animator.SetBool("Digging", false);

            // ── إعادة توزيع الأشجار ──
            if (NeedsNewTree())
            {
                AssignNewTree();
            }

            // ── اطلب البلوك التالي من الشجرة المحجوزة ──
            if (CurrentTree != null)
            {
                // The block is marked as tree-issued so that DigBlock notifies the tree on the
                // first hit.
                CurrentBlock = CurrentTree.GetNextBlock(this);
                isFreshBlock = true;
            }
        }

        // ═══════════════════════════════════════════════════════════
        //  Rebalancing: نقل عامل زائد من شجرة متعددة لشجرة جديدة
        //  شرط: العامل ليس هو الوحيد على الشجرة (AssignedDiggerCount > 1)
        // ═══════════════════════════════════════════════════════════
        if (CurrentTree != null && !CurrentTree.IsCompleted)
        {
            // The tree's load without this digger. For example, a tree with 3 diggers gives 2, so
            // leaving it still keeps it staffed; a lone digger gives 0, which blocks the move.
            int treeCurrentLoad = CurrentTree.AssignedDiggerCount - 1; // بعد إزالة هذا العامل

            // ابحث عن شجرة جديدة بدون عمال
            BlockTree freeTree = null;
            // The first unfinished other tree with no diggers is chosen, and only if this tree
            // keeps at least one digger.
            foreach (var t in MiningManager.Instance.AllTrees)
            {
                if (t.IsCompleted || t == CurrentTree) continue;
                // شجرة جديدة (بدون عمال)
                if (t.AssignedDiggerCount == 0 && treeCurrentLoad >= 1)
                {
                    freeTree = t;
                    break;
                }
            }

            if (freeTree != null)
            {
                // After leaving, CurrentTree is null, so on the next frame the block-less branch
                // runs AssignNewTree, which takes the least-loaded tree. The return skips movement
                // for this frame.
                CurrentTree.UnassignDigger(this);
                AssignToTree(null);
                CurrentBlock = null;
                return;
            }
        }

        // ═══════════════════════════════════════════════════════════
        //  الحركة والحفر
        // ═══════════════════════════════════════════════════════════
        if (CurrentBlock != null && !isDigging)
        {
            animator.SetBool("haveTarget", true);
            animator.SetBool("Digging", false);
            // Still walking; MoveToBlock starts digging once the digger is close enough.
            MoveToBlock();
        }
        else if (isDigging)
        {
            // حماية: إذا CurrentBlock صار null أثناء الحفر
            if (CurrentBlock == null)
            {
                isDigging = false;
                animator.SetBool("Digging", false);
                return;
            }

            animator.SetBool("haveTarget", true);
            animator.SetBool("Digging", true);
            // The height difference is flattened so the unit only turns around its vertical axis
            // to face the block.
            Vector3 lookTarget = CurrentBlock.transform.position;
            lookTarget.y = transform.position.y;
            transform.rotation = Quaternion.LookRotation(lookTarget - transform.position);
        }

        // ── البحث العشوائي (عند عادم وجود شجرة) ──
        if (CurrentTree == null && CurrentBlock == null && TutorialManager.Instance == null && PhaseManager.Instance.currentPhase == PhaseManager.Phase.Mining && readyToSearchNewBlock)
        {
            blockSearchTimer -= Time.deltaTime;
            if (blockSearchTimer <= 0f)
            {
                // The search only runs after the timer has elapsed, so a free digger looks for a
                // block once per timeBetweenBlockSearch rather than every frame.
                Block newBlock = FindRandomAvailableBlock();
                if (newBlock != null)
                {
                    // isFreshBlock is false so no tree is notified. readyToSearchNewBlock is false
                    // so the reset branch in Update fires if the block disappears.
                    CurrentBlock = newBlock;
                    isFreshBlock = false;
                    readyToSearchNewBlock = false;
                    return;
                }
                else
                {
                    // No candidate was found, so wait a full interval before searching again.
                    blockSearchTimer = timeBetweenBlockSearch;
                }
            }
        }
    }

    private void MoveToBlock()
    {
        // Re-sends the path target every frame and restores maxSpeed if StartDigging or a pause
        // had set it to zero.
        if (CurrentBlock != null && !IsStopMoving && !PauseMenuManager.GameIsPause)
        {
            myTargetSetter.target = CurrentBlock.transform; // set target
            if (myAIPath.maxSpeed == 0)
            {
                myAIPath.maxSpeed = speed;
            }

            // The same 1.3-unit centre distance is checked again in DigBlock.
            if (Vector3.Distance(transform.position, CurrentBlock.transform.position) < 1.3f && !IsStopMoving)
            {
                StartDigging();
            }
        }
        else
        {
            // A pause freezes the path speed; the next MoveToBlock after unpausing restores it.
            if (PauseMenuManager.GameIsPause)
                myAIPath.maxSpeed = 0;
        }
    }
    private void StartDigging()
    {
        myAIPath.maxSpeed = 0; // Stop Unit When Digging
        isDigging = true;
        diggingTimer = 0f;
        animator.SetBool("Digging", true);
        // Hides the tree highlight of the block being dug.
        CurrentBlock.blockTreeHighlight.SetActive(false);
    }

    /// <summary>
    /// Applies one hit per call and is not called from this file. Breaking a block frees the
    /// digger; a tree-assigned digger then gets its next block in the following Update.
    /// </summary>
    public void DigBlock()
    {
        if (CurrentBlock != null)
        {
            // The hit still lands, but clearing isDigging makes Update walk the digger back to the
            // block next frame.
            if (Vector3.Distance(transform.position, CurrentBlock.transform.position) > 1.3f)
            {
                isDigging = false;
                PlayRandomIdleAnimation();
            }

            if (AudioManager.Instance)
            {
                AudioManager.Instance.PlaySFX(SoundKey.Rock_Hit_Var, position: transform.position);
            }
            // The hit is applied by Block.BreakBlock; its effect is read back below through
            // isHitted and hitsToBreak.
            CurrentBlock.BreakBlock();

            if (CurrentBlock.isHitted && isFreshBlock)
            {
                isFreshBlock = false;
                CurrentTree.NotifyBlockDug(CurrentBlock);
            }
            // The particle effect spawns at the pickaxe head, is turned toward the digger, and is
            // destroyed after 4 seconds.
            Component particle = Instantiate(diggingPS, pickaxeHead.position, Quaternion.identity);
            particle.transform.LookAt(transform.position);
            Destroy(particle.gameObject, 4f);

            // ═══ بعد الضربة: تحقق إذا البلوك انكسر ═══
            // معيار الانكسار: hitsToBreak <= 0
            if (CurrentBlock == null || CurrentBlock.hitsToBreak <= 0)
            {
                // The block is broken: mark it dug, drop it, and restart the search timer.
                isDigging = false;
                if (CurrentBlock != null)
                    CurrentBlock.SetDug();
                CurrentBlock = null;
                blockSearchTimer = timeBetweenBlockSearch;
                readyToSearchNewBlock = true;
                PlayRandomIdleAnimation();
            }
            else
            {
                // البلوك لسه متبقي → أعد عداد الضربات
                diggingTimer = 0f;
            }
        }
        else
        {
            // DigBlock was called with no block, so stop digging.
            isDigging = false;
            PlayRandomIdleAnimation();
        }
    }
    private void FindNextBlock()
    {
        // Only sets the animator flags according to whether BlockManager has blocks for the id; it
        // does not pick a block.
        var blocks = BlockManager.Instance.GetTreeBlocks(assignedTreeID);
        if (blocks.Count > 0)
        {
            animator.SetBool("haveTarget", true);
            animator.SetBool("Digging", false);
        }
        else
        {
            animator.SetBool("haveTarget", false);
            animator.SetBool("Digging", false);
        }
    }

    public void SignTree(int treeID)
    {
        // Stops the current dig and sets the animator flags for the new id.
        assignedTreeID = treeID;
        isDigging = false; // توقف الحفر الحالي
        FindNextBlock();   // ابحث عن أقرب بلوك جديد فورًا
    }

    public void PlayRandomIdleAnimation()
    {
        // Animator.Play by name needs states named Idle0, Idle1 and Idle2.
        int randomIndex = Random.Range(0, 3); // لأن ستجي 0، 1، 2
        animator.SetBool("haveTarget", false);

        animator.Play("Idle" + randomIndex);
    }
    /// <summary>
    /// Returns true when there is no usable tree, or when another unfinished tree has no diggers
    /// while this one has more than one.
    /// </summary>
    private bool NeedsNewTree()
    {
        // إذا ما عنا شجرة أو الشجرة انتهت
        if (CurrentTree == null || CurrentTree.IsCompleted)
        {
            return true;
        }

        // تحقق إذا فيه شجرة ثانية بلا عمال وتوزّع العمال غير مثالي
        BlockTree sparseTree = MiningManager.Instance.AllTrees
            .FirstOrDefault(tree => !tree.IsCompleted && tree != CurrentTree && tree.AssignedDiggerCount == 0);

        // إذا لقينا شجرة بلا عمال وكذلك عندنا أكثر من شجرة مع عمال → نغير الشجرة
        if (sparseTree != null && CurrentTree.AssignedDiggerCount > 1)
        {
            return true;
        }

        return false;
    }

    private void AssignNewTree()
    {
        if (CurrentTree != null)
        {
            CurrentTree.UnassignDigger(this);
        }

        // Takes the unfinished tree with the fewest diggers; OrderBy is stable, so ties keep their
        // AllTrees order.
        BlockTree newTree = MiningManager.Instance.AllTrees
      .Where(t => !t.IsCompleted)
      .OrderBy(t => t.AssignedDiggerCount)
      .FirstOrDefault();

        if (newTree != null)
        {
            CurrentTree = newTree;
            newTree.AssignDigger(this);
            CurrentBlock = null; // سيطلب tree بلوك جديد لاحقاً
        }
    }
    /// <summary>
    /// Switches trees and requests a block at once. Passing null only clears the tree and leaves
    /// CurrentBlock untouched.
    /// </summary>
    public void AssignToTree(BlockTree tree)
    {
        if (CurrentTree != null && CurrentTree != tree)
        {
            CurrentTree.UnassignDigger(this);
        }
        CurrentTree = tree;
        if (tree != null)
        {
            CurrentBlock = tree.GetNextBlock(this);
        }
    }
    private Block FindRandomAvailableBlock()
    {
        // Candidates are blocks that are not dug, not yet hit and have an empty neighbour, which
        // means untouched blocks on an open face.
        List<Block> availableBlocks = BlockManager.Instance.GetAllBlocks().FindAll(block =>
          block != null &&
          !block.IsDug &&
          !block.isHitted &&
          block.HasEmptyNeighbor()
        );

        if (availableBlocks.Count == 0) return null;

        int randomIndex = Random.Range(0, availableBlocks.Count);
        return availableBlocks[randomIndex];
    }
}
