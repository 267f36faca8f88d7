using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AllTrees
{
    // Lis for all trees
    public List<Tree> trees = new List<Tree>();
}
[System.Serializable]
public class Tree
{
    // Trees Index from Tree List
    public int Index;

    // All Performed Class For Save
    public List<PowerItems> Powers = new List<PowerItems>();
}

[System.Serializable]
public class PowerItems
{
    // Name
    public string nameID;
    // Index Inside Index
    public int TreeIndex;

    // Index In The tree
    public int Index;

    // Unlock Status
    public bool UnlockPower;
}
