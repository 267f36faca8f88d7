using System;
using UnityEngine;
using UnityEngine.Events;


// UNUSED! TreeInfo CLASS RATHER USED IN ITS STEAD


//for info item and power Event
[Serializable]
public class ItemInfo
{
    public String name;
    [TextArea(5, 5)]
    public String Description;
    public bool unLock;
    /// <summary>
    /// Nested Event type, not the UnityEngine Event class.
    /// </summary>
    public Event PowerEvents;
    public int Gem;

    //Update by Manager
    public int TreeIndex;
    public int index;

    //UI 
    public Sprite icon;

    [Serializable]
    public class Event
    {
        public UnityEvent OnAction;
        public UnityEvent OnUnlock;
    }
}
