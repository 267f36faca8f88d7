/*
 * Holds the single BlockManager, the list of grids with their blocks, and the player's selection
 * trees. A tree is an ordered list of blocks under an integer ID, with a random color and an
 * assigned counter kept in two parallel dictionaries that are created and removed together.
 * SelectBlock grows trees, DeselectBlock cuts them from a chosen block onward, and Block asks
 * IsBlockSelected when checking neighbors. A right click anywhere drops the selected digger, and
 * BlockClicked hands a tree to it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BlockManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; any later copy destroys its own GameObject.
    /// </summary>
    public static BlockManager Instance { get; private set; }
    private Digger selectedDigger;

    public List<GridInformation> allGrids =new List<GridInformation>();

    public Dictionary<int, List<Block>> trees = new Dictionary<int, List<Block>>();
    public Dictionary<int, Color> treesColor = new Dictionary<int, Color>();
    public Dictionary<int, int> treesHasAsigned = new Dictionary<int, int>();
    /// <summary>
    /// Starts at 1 so new IDs never match Block's -1 for no tree.
    /// </summary>
    int nextTreeID = 1;

    void Awake()
    {
        if (Instance == null)
            Instance = this;
        else
        {
            Debug.LogWarning("Multiple instances of BlockManager detected. Destroying duplicate.");
            Destroy(gameObject);
        }
    }
    private void Update()
    {
        if (Input.GetMouseButtonDown(1)) // Right-click
        {
            DeselectDigger();
        }
    }

    [System.Serializable]
    public class GridInformation
    {
        public List<Block> gridAllBlocks;
        public GridGenerator gridGenerator;
        
    }
    /// <summary>
    /// Hands each grid's BlocksGenerator its position g in allGrids, which is how GenerateBlock's
    /// gridIndex finds a grid; entries without a generator are skipped with a warning.
    /// </summary>
    public void InitAllGrids()
    {
        if(allGrids == null)
            return;

        for (int g = 0; g < allGrids.Count; g++)
        {
            // Grab the current GridInformation and check if it and its gridGenerator are valid first.
            GridInformation currentGridInfo = allGrids[g];

            if (currentGridInfo == null)
            {
                continue;
            }
            // This check prevents the error if a grid is missing its generator reference in the Inspector.
            if (currentGridInfo.gridGenerator == null)
            {
                Debug.LogWarning($"BlockManager: Missing 'Grid Generator' reference at index {g}. Skipping.");
                continue;
            }
            if (currentGridInfo.gridGenerator._blocksGenerator == null)
            {
                Debug.LogWarning($"BlockManager: Grid '{currentGridInfo.gridGenerator.name}' is missing its BlocksGenerator. Skipping.");
                continue;
            }
            currentGridInfo.gridGenerator._blocksGenerator.BlocksGeneratorInit(g);
        }
    }

    /// <summary>
    /// With no ID a new tree is created with a random red-green color and zero assignments; a given
    /// ID must already be a key in trees, or the lookup throws. A block already in the tree is not
    /// added twice.
    /// </summary>
    public void SelectBlock(Block block, int? treeID = null)
    {
        if (treeID == null)
        {
            treeID = nextTreeID++;
            trees[treeID.Value] = new List<Block>();
            treesColor[treeID.Value] = new Color(UnityEngine.Random.value, UnityEngine.Random.value, 0f);
            treesHasAsigned[treeID.Value] = 0;
        }

        if (!trees[treeID.Value].Contains(block))
        {
            trees[treeID.Value].Add(block);
            block.treeID = treeID.Value;
        }
    }



    /// <summary>
    /// Cuts the tree at this block: for [A, B, C, D], deselecting B unhighlights B, C and D and
    /// leaves [A]. Cut blocks keep their treeID, which is why IsBlockSelected also checks
    /// membership.
    /// </summary>
    public void DeselectBlock(Block block)
    {
        if (!trees.ContainsKey(block.treeID)) return;

        List<Block> treeBlocks = trees[block.treeID];

        if (treeBlocks.Contains(block))
        {
            int index = treeBlocks.IndexOf(block);

            // Remove blocks from the clicked one onward
            for (int i = index; i < treeBlocks.Count; i++)
            {
                treeBlocks[i].SetHighlight(false, UnityEngine.Color.clear);
            }

            treeBlocks.RemoveRange(index, treeBlocks.Count - index);

            // If the tree is empty, remove the entire tree
            if (treeBlocks.Count == 0)
            {
                // Deselecting the first block empties the tree, so all three dictionary entries
                // for the ID are removed.
                trees.Remove(block.treeID);
                treesColor.Remove(block.treeID);
                treesHasAsigned.Remove(block.treeID);
            }
        }
    }

    /// <summary>
    /// Returns the live list, so a caller's changes change the tree; an unknown ID gets a fresh
    /// empty list.
    /// </summary>
    public List<Block> GetTreeBlocks(int treeID)
    {
        if (!trees.ContainsKey(treeID))
        {
            return new List<Block>(); // Return empty list if tree does not exist
        }
        return trees[treeID];
    }

    public bool IsBlockSelected(Block block)
    {
        return trees.ContainsKey(block.treeID) && trees[block.treeID].Contains(block);
    }
    public void BlockClicked(Block block)
    {
        if (selectedDigger != null)
        {
            // If a digger is selected and player clicks a block, assign that tree to the digger
            selectedDigger.SignTree(block.treeID);

            // Reset selection after assigning
            DeselectDigger();
        }
    }

    void DeselectDigger()
    {
        if (selectedDigger != null)
        {
            Debug.Log("Miner Deselected: " + selectedDigger.name);
            selectedDigger.myOutline.enabled = false;
            selectedDigger = null;
        }
    }

    /// <summary>
    /// Flattens every grid's block list into a new list; grids without a list add nothing.
    /// </summary>
    public List<Block> GetAllBlocks()
    {
        List<Block> allBlocks = new List<Block>();
        foreach (var grid in allGrids)
        {
            if (grid.gridAllBlocks != null)
            {
                allBlocks.AddRange(grid.gridAllBlocks);
            }
        }
        return allBlocks;
    }

}
