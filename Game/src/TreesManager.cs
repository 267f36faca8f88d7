using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TreesManager : MonoBehaviour
{
    public GameObject treeObject;
    public GameObject PowerObject;

    public List<TreeInfo> TreesState = new List<TreeInfo>();

    //All Trees ingame 
    public List<PowerTree> treesInScene = new List<PowerTree>();

    //Gem System
    public float gemToken = 10;
    public Text genUiText;

    // for Save Instance 
    private LocalDataManeger save = new LocalDataManeger();

    private bool found;


    private void Start()
    {
        gemToken = PlayerPrefs.GetFloat("gemToken", gemToken);
        //Instantiate for all TreeObject
        foreach (TreeInfo info in TreesState)
        {
            // The prefab's PowerTree should start disabled so OnEnable runs only after treeInfo
            // and manager are set below.
            PowerTree currentTree = Instantiate(treeObject, transform).GetComponent<PowerTree>();

            //add tree instance
            treesInScene.Add(currentTree);
            //send  scriptable refrency info for item
            currentTree.treeInfo = info;

            currentTree.ItemPrefab = PowerObject;

            currentTree.treeInfo.powers = info.powers;

            currentTree.manager = GetComponent<TreesManager>();


            // Enabling here triggers PowerTree.OnEnable with all fields already assigned.
            currentTree.enabled = true;
        }
    }
    private void OnValidate()
    {
        foreach (TreeInfo info in TreesState)
        {
            //update count 
            info.PowersNumber = info.powers.Count;
            //update index
            info.Index = TreesState.IndexOf(info);
            //update power state
            //i = Powerindex

            for (int i = 0; i < info.powers.Count; i++)
            {
                info.powers[i].index = i;
                info.powers[i].TreeIndex = info.Index;

                //for scriptable index and tree index
                info.powers[i].Power.index = i;
                info.powers[i].Power.TreeIndex = info.Index;

            }
        }
    }

    //for unlock stage if stage is large and small then not active
    //PowerIndex is  Power.index
    //treeIndex is  Power.TreeIndex

    public void UpdateUnlockStage(int PowerIndex, int treeIndex, float Cost)
    {

        // Only powers up to PowerIndex are checked, assuming list position equals index as
        // OnValidate keeps it.
        for (int i = 0; i <= PowerIndex; i++)
        {
            //if stage is large dont unlock
            if (TreesState[treeIndex].powers[i].index < PowerIndex)
            {
                //if state is not unlock 
                if (!TreesState[treeIndex].powers[i].unLock)
                {
                    // Any locked earlier power blocks the purchase, so powers must be bought in
                    // order; no gems are spent.
                    return;
                }
            }
            //if stage is unlock then active power
            else if (TreesState[treeIndex].powers[i].index == PowerIndex)
            {
                //update unlock
                TreesState[treeIndex].powers[i].unLock = true;
                TreesState[treeIndex].OnUnlock.Invoke();

                TreesState[treeIndex].powers[i].OnUnlock.Invoke();

                // Not checked against the balance here; PowerItem checks before calling.
                gemToken -= Cost;
                PlayerPrefs.SetFloat("gemToken", gemToken);

                // call save 
                saveUpdate(treeIndex);

            }
        }
    }


    /// <summary>
    /// Rebuilds the whole tree's record from the in-memory state and merges it into the file.
    /// </summary>
    private void saveUpdate(int treeIndex)
    {
        // we takes our tree index to whene save every tree by tree index

        //Initialize Tree Des
        Tree currentTree = new Tree();
        currentTree.Index = treeIndex;

        // get all data informbofion 
        AllTrees allTrees = save.LoadData();


        foreach (PowerState item in TreesState[treeIndex].powers)
        {
            //add index data
            PowerItems powerItem = new PowerItems();

            //update sata iside item 
            powerItem.Index = item.index;
            powerItem.TreeIndex = item.TreeIndex;
            powerItem.UnlockPower = item.unLock;
            powerItem.nameID = item.Power.nameID;

            //Add item in perent tree
            currentTree.Powers.Add(powerItem);
        }

        // set chacking 
        found = false;
        // Save
        SaveAction(allTrees, currentTree);

    }
    private void SaveAction(AllTrees trees, Tree tree)
    {
        foreach (Tree item in trees.trees)
        {
            if (item.Index == tree.Index)
            {
                found = true;
                // Replaces the stored list wholesale, so powers missing from the current state are
                // dropped from the save.
                item.Powers = tree.Powers;
                save.SaveData(trees);
                break;
            }
        }

        //save no find
        if (!found)
        {
            trees.trees.Add(tree);

            save.SaveData(trees);
        }

    }
    private void Update()
    {
        //update gem count ui
        genUiText.text = gemToken.ToString();
    }

}
