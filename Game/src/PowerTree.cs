/*
 * Builds one tree's UI when enabled and fires unlock events for powers already bought. OnEnable
 * takes the tree's PowerState list from treeInfo and finds its saved record. It then spawns a
 * PowerItem per state, and ApplySavedUnlocks marks saved unlocks in the manager's shared state.
 * treeInfo and manager must be set before enabling, as TreesManager does.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PowerTree : MonoBehaviour
{
    //for spawn item 
    public GameObject ItemPrefab;

    /// <summary>
    /// Replaced in OnEnable by the very list held in treeInfo, so unlock flags set through the
    /// manager show up here.
    /// </summary>
    public List<PowerState> itemsState = new List<PowerState>();
    public List<PowerItem> Items = new List<PowerItem>();

    // for instantiate
    [HideInInspector]
    public TreeInfo treeInfo;

    //Color
    private Color themeColor;

    //get manager 
    [HideInInspector]
    public TreesManager manager;

    private Tree savedTree = new Tree();
    private LocalDataManeger save = new LocalDataManeger();

    private void OnEnable()
    {
        //get info state
        itemsState = treeInfo.powers;

        themeColor = treeInfo.colorFull;

        AllTrees allTrees = save.LoadData();

        foreach (Tree item in allTrees.trees)
        {
            if (item.Index == treeInfo.Index)
            {
                savedTree = item;
            }
        }


        // Re-enabling skips spawning once the items exist. Spawning stops at the first state
        // without a power asset.
        if (Items.Count < treeInfo.PowersNumber)
        {
            foreach (PowerState powerState in itemsState)
            {
                if (powerState.Power==null)
                {
                    break;
                }
                PowerItem currentItem = Instantiate(ItemPrefab, gameObject.transform).GetComponent<PowerItem>();
                //Set item information
                currentItem.Information = powerState;
                currentItem.Baground.color = new Color(themeColor.r, themeColor.g, themeColor.b);
                currentItem.SetInfo();

                Items.Add(currentItem);
            }


        }
        //disable last item line 
        Items[Items.Count - 1].line.gameObject.SetActive(false);

        ApplySavedUnlocks();

    }

    private void ApplySavedUnlocks()
    {
        
        foreach (PowerItems power in savedTree.Powers)
        {
            if (power.UnlockPower)
            {
                // Writes by the saved TreeIndex and Index, so the manager's lists must keep the
                // order the save was written in.
                manager.TreesState[power.TreeIndex].powers[power.Index].unLock = true;
                ActivePowerByIndex(power.Index);
            }
        }
    }


    //Active Power When Unlock 
    public void ActivePowerByIndex(int index)
    {
        for (int i = 0; i < itemsState.Count; i++)
        {
            if (itemsState[i].index == index)
            {
                //chacking unlock
                if (itemsState[i].unLock)
                {
                    // The tree's event fires before the power's here, the reverse of
                    // ActivePowerByName. A matching but locked power only prints, and the scan
                    // goes on.
                    treeInfo.OnUnlock.Invoke();

                    itemsState[i].OnUnlock.Invoke();
                    return;
                }
                print("power item not avelable");
            }
        }
    }

    //Active Power When Unlock By Name >> *this for getData 
    public void ActivePowerByName(String Name)
    {
        for (int i = 0; i < itemsState.Count; i++)
        {
            if (itemsState[i].Power.name == Name)
            {
                //chacking unlock
                if (itemsState[i].unLock)
                {
                    itemsState[i].OnUnlock.Invoke();
                    treeInfo.OnUnlock.Invoke();
                    return;
                }
                print("power item not avelable");
            }
        }
    }
}
