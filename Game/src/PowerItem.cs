using System;
using System.Collections.Generic;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// One Power For Every Index In List

public class PowerItem : MonoBehaviour
{
    [HideInInspector]
    public PowerState Information;

    public UnityEvent OnUnlock;

    //Check When Unlock 
    private bool unLock;

    //UI VAR  
    [Header("UI VAR")]
    public Image iconItem;

    [Header("UI VAR")]
    public Image lockLayer;

    [Header("UI VAR")]
    public Image Baground;

    [Header("UI VAR")]
    public Image line;

    public Text Name;
    public Text descriptonText;


    private TreesManager manager;

    private void Start()
    {
        // Takes the first TreesManager under the top-level root, so one manager per hierarchy is
        // expected.
        manager = transform.root.GetComponentInChildren<TreesManager>();
    }

    public void SetInfo()
    {
        // Update Scriptable Data 

        iconItem.sprite = Information.Power.Icon;
        Name.text = Information.Power.name;


        descriptonText.text = Information.Power.Description;
        TooltipTrigger tooltip = gameObject.GetComponent<TooltipTrigger>();
        // Looks up the localized body under the MetaUpgrades category using the raw Description
        // text as the key.
        tooltip.body = LocalizationManager.GetTranslation("MetaUpgrades/"+Information.Power.Description);
        tooltip.title = "";


    }
    private void UnlockPower()
    {
        //if there state false return
        if (!unLock)
        {
            return;
        }


        //update item icon and line
        iconItem.sprite = Information.Power.IconWhenUnlock;

        line.sprite = Information.Power.LineWhenUnlock;
        // Run Event 
        OnUnlock.Invoke();

    }

    //Get Power 
    public void getPower()
    {
        // Already bought powers cannot be paid for twice.
        if (Information.unLock)
        {
            return;
        }
        // Strictly greater, so a balance equal to the price cannot buy; e.g. 10 gems does not buy
        // a 10-gem power.
        if (manager.gemToken > Information.Power.GumToPay)
        {
            //Active Power from tree parent
            transform.parent.GetComponent<PowerTree>().ActivePowerByName(Information.Power.name);
            //Update UNLOCK IN MANGER
            manager.UpdateUnlockStage(Information.index, Information.TreeIndex, Information.Power.GumToPay);


        }


    }


    private void Update()
    {
        // Polls the manager's shared state so unlocks loaded or bought elsewhere show up without a
        // callback; once unlocked (which nothing reverts) the unlock has run and polling stops.
        if (unLock) return;
        unLock = manager.TreesState[Information.TreeIndex].powers[Information.index].unLock;
        UnlockPower();
    }


}
