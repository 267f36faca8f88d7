/*
 * Serializable inspector data for a tree and its powers, shared by reference with each PowerTree
 * and PowerItem. TreesManager's OnValidate fills the indexes and count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[Serializable] public class PowerState
{
    public bool unLock;
    //Update by Manager
    public int TreeIndex;
    public int index;
    public powers Power;
    public UnityEvent OnUnlock;
}

[Serializable] public class TreeInfo
{
    public string NameID;
    public int Index;
    public List<PowerState> powers = new List<PowerState>();
    public Color colorFull;
    public int PowersNumber;
    public UnityEvent OnUnlock;
}
