/*
 * Holds an ordered list of blocks queued for digging, together with the diggers working on it.
 * Blocks are appended in order and marked as tree blocks when they enter. Callers remove a tail
 * slice from the list. The next block to dig is the first one that is not yet dug, and
 * NotifyBlockDug moves the root to the position after the dug block.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BlockTree
{
    public List<Block> Blocks = new();

    private int rootIndex = 0;

    private List<Digger> assignedDiggers = new List<Digger>();


    public bool IsCompleted => Blocks.TrueForAll(b => b.IsDug);
    public int AssignedDiggerCount => assignedDiggers.Count;
    /// <summary>
    /// Root is null when the list is empty or rootIndex has moved past the end; for example, after
    /// the last of three blocks is dug, rootIndex becomes 3 and Root is null.
    /// </summary>
    public Block Root => Blocks?.Count > 0 && rootIndex < Blocks.Count && rootIndex >= 0 ? Blocks[rootIndex] : null;
    public Block Last => Blocks.LastOrDefault();

    public void AssignDigger(Digger digger)
    {
        if (!assignedDiggers.Contains(digger))
        {
            assignedDiggers.Add(digger);

        }
    }

    public void UnassignDigger(Digger digger)
    {

        assignedDiggers.Remove(digger);

    }

    /// <summary>
    /// The digger argument is not used, so every digger gets the same first undug block in list
    /// order.
    /// </summary>
    public Block GetNextBlock(Digger digger)
    {
        return Blocks.Find(b => !b.IsDug);
    }

    public void AddBlock(Block block)
    {
        if (!Blocks.Contains(block))
        {
            Blocks.Add(block);
            block.SetAsTreeBlock();
        }
    }

    public void RemoveBlocks(List<Block> blocksToRemove)
    {
        foreach (var toRemove in blocksToRemove)
        {
            // Clears each block's highlight before dropping it from the list.
            toRemove.SetHighlight(false, Color.white);
            Blocks.Remove(toRemove);
        }
    }

    public bool ContainsBlock(Block block) => Blocks.Contains(block);
    public void NotifyBlockDug(Block block)
    {
        int blockIndex = Blocks.IndexOf(block);
        // If the block is not in the list, IndexOf gives -1, so rootIndex becomes 0.
        rootIndex = blockIndex+1;
    }
}
