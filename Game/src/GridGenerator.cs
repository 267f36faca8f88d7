using UnityEngine;

/// <summary>
/// One grid of blocks in the mining area. BlockManager lists it in allGrids and has its
/// BlocksGenerator build the blocks.
/// </summary>
public class GridGenerator : MonoBehaviour
{
    public BlocksGenerator _blocksGenerator;
}
