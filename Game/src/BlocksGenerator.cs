using UnityEngine;

/// <summary>
/// Builds one grid's blocks: lays the blocks listed in BlockManager.allGrids[gridIndex] out in rows
/// from this object's position, rolls each one's mineral or trap, sets it up through
/// BlockGenerator, and links every block to its four neighbours.
/// </summary>
public class BlocksGenerator : MonoBehaviour
{
    [SerializeField] private BlockGenerator blockGenerator;
    [SerializeField] private int columns = 10;
    [SerializeField] private float spacing = 1f;
    [SerializeField] private int hitsToBreak = 3;
    [Range(0f, 1f)] [SerializeField] private float trapChance = 0.1f;
    [Range(0f, 1f)] [SerializeField] private float mineralChance = 0.3f;
    [SerializeField] private int maxMineralsPerBlock = 3;
    // The minerals the block prefab has a mesh for and the base collects; Silver has neither.
    static readonly Block.MineralType[] minerals = { Block.MineralType.Gold, Block.MineralType.Tech, Block.MineralType.Gem, Block.MineralType.Coal };

    /// <summary>
    /// Block i sits at column i % columns and row i / columns, spacing apart on X and Z. A block
    /// gets a mineral or a trap, never both, since Block treats a block with both as empty.
    /// </summary>
    public void BlocksGeneratorInit(int gridIndex)
    {
        var blocks = BlockManager.Instance.allGrids[gridIndex].gridAllBlocks;
        for (int i = 0; i < blocks.Count; i++)
        {
            Vector3 position = transform.position + new Vector3(i % columns * spacing, 0f, i / columns * spacing);
            var mineral = Block.MineralType.None;
            var trap = Block.TrapType.None;
            float roll = Random.value;
            // The int Range excludes its upper bound, so any trap but None can be picked.
            if (roll < trapChance)
            {
                trap = (Block.TrapType)Random.Range(1, System.Enum.GetValues(typeof(Block.TrapType)).Length);
            }
            else if (roll < trapChance + mineralChance)
            {
                mineral = minerals[Random.Range(0, minerals.Length)];
            }
            blockGenerator.GenerateBlock(position, hitsToBreak, mineral != Block.MineralType.None, gridIndex, i, mineral, Random.Range(1, maxMineralsPerBlock + 1), trap);
        }

        // Edge blocks get fewer than four neighbours, which is what lets a tree start there.
        for (int i = 0; i < blocks.Count; i++)
        {
            Block block = blocks[i];
            block.leftNeighbor = i % columns > 0 ? blocks[i - 1] : null;
            block.rightNeighbor = i % columns < columns - 1 && i + 1 < blocks.Count ? blocks[i + 1] : null;
            block.downNeighbor = i >= columns ? blocks[i - columns] : null;
            block.upNeighbor = i + columns < blocks.Count ? blocks[i + columns] : null;
            block.Neighbors = block.GetNeighbors();
        }

        // The blocks now stand on the Block layer, so the graphs are scanned to close their cells.
        if (AstarPath.active != null)
        {
            AstarPath.active.Scan();
        }
    }
}
