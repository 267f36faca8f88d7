/*
 * Handles a click on a block in one of four ways: it sends a selected scout there, trims a tree,
 * extends a tree or starts a new one. Clicks are ignored while a tutorial is before step 20. A
 * block that is already in a tree is removed together with all later blocks. Otherwise the block
 * joins the first tree holding one of its neighbors, or starts a new tree unless it has four or
 * more neighbors.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MiningManager : MonoBehaviour
{
    public static MiningManager Instance;
    /// <summary>
    /// While a scout is selected, every click sets that scout's target block and queues nothing.
    /// </summary>
    public static Scout selectedScout = null;

    public List<BlockTree> AllTrees = new();


    void Awake()
    {
        Instance = this;
    }

    
    public void OnBlockClicked(Block block)
    {
        if (selectedScout != null)
        {
            Debug.LogError("Send Scout");
            selectedScout.CurrentBlock = block;
            return;
        }
        if (TutorialManager.Instance != null)
        {
            if (TutorialManager.CurrentStepNumber < 20)
            {
                return;
            }
        }

        if (AllTrees.Any(tree => tree.ContainsBlock(block)))
        {
            var containingTree = AllTrees.FirstOrDefault(tree => tree.ContainsBlock(block));
            if (containingTree != null)
            {
                // Remove the selected block and any blocks after it in the tree
                int index = containingTree.Blocks.IndexOf(block);
                // For a tree of 5 blocks and a click on index 2, GetRange(2, 3) removes blocks 2,
                // 3 and 4.
                var blocksToRemove = containingTree.Blocks.GetRange(index, containingTree.Blocks.Count - index);
                containingTree.RemoveBlocks(blocksToRemove);
            }
            return;
        }

        BlockTree connectingTree = AllTrees.FirstOrDefault(tree => tree.Blocks.Any(b => b.Neighbors.Contains(block)));
        if (connectingTree != null)
        {
            connectingTree.AddBlock(block);
        }
        else
        {
            // A block with four or more neighbors that touches no tree blinks gray and is not
            // queued.
            if (block.Neighbors.Count >= 4)
            {
                StartCoroutine(block.BlinkBlock(Color.gray));
                return;
            }
            var newTree = new BlockTree();
            newTree.AddBlock(block);
            AllTrees.Add(newTree);
        }

        // Analytics and tutorial events fire only when a block was added, not on removal or
        // rejection.
        AnalyticsEvents.WorkerActivity("BlockQueued");
        if (TutorialManager.Instance != null)
        {
            TutorialManager.Instance.OnEventTriggered("QueueRock");
        }

    }
}
