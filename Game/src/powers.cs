using System;
using UnityEngine;


//for Scriptable with tree index tree info
[CreateAssetMenu(fileName = "NewPower", menuName = "PowerTree/NewPower")]
public class powers : ScriptableObject
{
    //name Id for save
    public String nameID;
    [TextArea(2, 5)]
    public String Description;
    public Sprite Icon;
    public Sprite IconWhenUnlock;
    public Sprite LineWhenUnlock;

    //test for getting Points
    public float GumToPay;

    //Index in child Object 
    public int index;

    //Index for take Tree Info
    public int TreeIndex;

    [Header("UI")]
    public Color bagroundColor;

    [Space(5)]
    [Header("Percentage Value For Upgrate")]
    [Range(-100, 100)]
    public int PowerValue;

}
