/*
 * Copies one saved tree's unlock flags onto an inspector list of powers, and runs a power's action
 * only when it is unlocked. GetData loads the save, picks the tree whose index matches the first
 * entry's TreeIndex, then copies the flags into matching entries. Before GetData runs, the unlock
 * flags are the inspector values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;


public class PlayerPowerSclles : MonoBehaviour
{
    private Tree savedTree = new Tree();

    //Class for every power index 
    public List<Scalls> PlayerPower = new List<Scalls>();

    //Percentage 
    public void GetData()
    {
        LocalDataManeger save = new LocalDataManeger();

        AllTrees allTrees = save.LoadData();

        // If no tree matches, savedTree stays an empty Tree and EnableData changes nothing.
        foreach (Tree item in allTrees.trees)
        {
            // Tree Index For Power Inside
            if (item.Index == PlayerPower[0].TreeIndex)
            {
                savedTree = item;
                break;
            }
        }

        EnableData();
        print("get data done");
    }
    public int IntPercentage(float value, int percent)
    {
        // For value 7 and percent 50 this gives 3.5, which RoundToInt rounds to the even 4.
        return Mathf.RoundToInt(value * percent / 100f);
    }

    public float Percentage(float value, int percent)
    {
        return value * percent / 100f;
    }

    private void EnableData()
    {
        foreach (PowerItems item in savedTree.Powers)
        {
            foreach (Scalls power in PlayerPower)   
            {
                // Matches on slot or name.
                if (item.Index == power.Index || item.nameID == power.NameId)
                {
                    power.Index = item.Index;
                    power.NameId = item.nameID;
                    power.Unlock = item.UnlockPower;
                }
            }
        }
    }
    public void ChackingActivePowerByIndex(int PowerIndex)
    {
        if (PlayerPower[PowerIndex].Unlock)
        {
            PlayerPower[PowerIndex].OnAction.Invoke();
        }
    }

    //For Editor 

    private void OnValidate()
    {
        // Indexes follow list order. The loop stops at the first entry with no power asset, so
        // later entries keep their old values.
        for (int i = 0; i < PlayerPower.Count; i++)
        {
            PlayerPower[i].Index = i;
            if (PlayerPower[i].power==null)
            {
                return;
            }
            PlayerPower[i].TreeIndex = PlayerPower[i].power.TreeIndex;
            PlayerPower[i].NameId = PlayerPower[i].power.nameID;
        }
    }
}

[System.Serializable]
public class Scalls
{
    // Power Scriptable
    public powers power;

    //Unlock state
    public bool Unlock;

    // ID Name
    public string NameId;

    //Player Trea Index
    public int TreeIndex;

    // Index Inside Index
    public int Index;

    // Action When Index Lock
    public UnityEvent OnAction;

}
