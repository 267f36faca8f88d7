using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Rendering;
using Random = UnityEngine.Random;

public class BlockGenerator : MonoBehaviour
{
    [SerializeField] public GameObject[] blockPrefab;
    [SerializeField] private BlockDemolition[] fracturatedBlocks;
    [SerializeField] private Color blockHighlightDigColor;
    [SerializeField] private Color blockHoverColor;

    public GameObject ExplosionTrap_VFX;
    public GameObject FireTrap_VFX;
    public GameObject SpikeTrap_VFX;
    public GameObject PoisonTrap_VFX;
    public GameObject PoisonTrapObject;
    public GameObject SpikeTrapObject;
    public GameObject FireTrapObject;
    public GameObject _portalTrapLotter;

     public  GameObject holePrefab;

   
    /// <summary>
    /// Reconfigures the existing block at allGrids[gridIndex].gridAllBlocks[index] rather than
    /// creating one, so both indices must be in range; a rail block is made from blockPrefab.
    /// Start builds its callbacks and picks the mineral mesh from these fields, so they need to be
    /// set before the block's Start runs.
    /// </summary>
    public Block GenerateBlock(UnityEngine.Vector3 position, int hitsToBreak, bool isGoodBlock, int gridIndex, int index, Block.MineralType mineral = Block.MineralType.None, int numberToSpawn = 1, Block.TrapType trap = Block.TrapType.None,bool isRail =false)
    {
       
        Block block = null;
        if (!isRail)
        {
             block = BlockManager.Instance.allGrids[gridIndex].gridAllBlocks[index];
        }
        else
        {
            block = Instantiate(blockPrefab[Random.Range(0, blockPrefab.Length)]).GetComponent<Block>();
        }
        
       
        block.transform.position = position;
        // The yaw is one of four right angles, so blocks stay aligned to the grid while looking
        // varied.
        var rotations = new int[] { 0, 90, 180, 270 };
        int yaw = rotations[UnityEngine.Random.Range(0, rotations.Length)];
        Quaternion rotationToApply = Quaternion.Euler(0f, yaw, 0f);

        // Set block properties
        block.transform.rotation = rotationToApply;
        block.hitsToBreak = hitsToBreak;
        block.isGoodBlock = isGoodBlock;

        block.mineral = mineral;
        block.trap = trap;
        block.fracturatedBlocks = fracturatedBlocks;
        block.numberToSpawn = numberToSpawn;
        block.blockHighlightDigColor = blockHighlightDigColor;
        block.blockHoverColor = blockHoverColor;
        block.SpikeTrap_VFX = SpikeTrap_VFX;
        block.ExplosionTrap_VFX = ExplosionTrap_VFX;
        block.FireTrap_VFX = FireTrap_VFX;
        block.PoisonTrap_VFX = PoisonTrap_VFX;
        block.PoisonTrapObject = PoisonTrapObject;
        block.SpikeTrapObject = SpikeTrapObject;
        block.FireTrapObject = FireTrapObject;
        block.portalTrapLotter = _portalTrapLotter;

        // Rail blocks are flagged empty, so Start uses the root renderer and sets up no tree
        // highlight.
        if (isRail)
        {
            block.isEmpty = true;
        }



        // Change block color based on its type (optional for debugging)
        Renderer blockRenderer = block.GetComponent<Renderer>();
        if (blockRenderer != null)
        {
            if (isGoodBlock)
                blockRenderer.material.color = Color.yellow; // Good blocks
            else if (trap != Block.TrapType.None)
                blockRenderer.material.color = Color.red; // Trap blocks
            else
                blockRenderer.material.color = Color.gray; // Regular blocks
        }

        return block;
    }
}
