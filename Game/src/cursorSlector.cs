using UnityEngine;
using System;
using TMPro;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Moves a cursor between UI items with a gamepad; each UILists entry is one row of items, and the
/// cursor steps one item per stick push.
/// </summary>
public class selectMenu : MonoBehaviour
{
    public List<UILists> uilistItems = new List<UILists>();
    [Range(1,10)]
    public float speed =5;
    public string JoystickButtonName = "Jump";
    string JoystickHorizantal = "JoystickHorizantal";
    string JoystickVertical = "JoystickVertical";
    public cursorController cursor;
    public bool lockcode=true;
    public bool mainMenu;
    bool Dircation;
    int indexMove;
    int indexList;
    public Slider speedSlider;
    //start the selectMenu
    void Start()
    {
        if (!speedSlider) return;
        speedSlider.maxValue = 10;
        speedSlider.value = speed;
    }
    //call the action every frame 
    private void Update()
    {
        // The button cycles through the rows, skipping the last one: with 4 rows indexList goes 0,
        // 1, 2, then back to 0.
        if (Input.GetButtonDown(JoystickButtonName))
        {
            if (mainMenu) return;

            if (indexList < uilistItems.Count-2)
                indexList++;
            else
                indexList = 0;
            // Unlocking here is what lets GoToItem move the cursor; it stays locked until the
            // button or setButtonGrup opens it.
            lockcode = false;
            cursor.locking(true);
        }

        DiractionMove(); 
        UISliderSpeedCursor();
    }
    //algorithm for grid move
    private void DiractionMove()
    {
        // Dircation swaps which stick axis steps through items and which axis leaves grid mode.
        if (Dircation)
        {
            GoToItem(indexList,JoystickVertical, JoystickHorizantal);
        }
        else
        {
            GoToItem(indexList,JoystickHorizantal,JoystickVertical);
        }
    }
    //move to object once
    bool movedThisPush;
    private void GoToItem(int index, string cursorMoveAxis, string outModeAxis)
    {
        if (lockcode) return;
        //check the input axis and move the cursor one item at a time

        float axisValue = 0;
        if (Dircation)
        {
            // In the swapped layout the axis is negated so that pushing the stick down moves
            // forward through the list.
            axisValue = -Input.GetAxis(cursorMoveAxis);
        }
        else
            axisValue = Input.GetAxis(cursorMoveAxis);

        // movedThisPush allows one step per push; the stick must return to exactly zero before the
        // next step.
        if (axisValue > 0 && (indexMove < uilistItems[index].lestObjectUi.Count) && !movedThisPush)
        {
            indexMove++;
            movedThisPush = true;
        }
        else if (axisValue < 0 && (indexMove > 0) && !movedThisPush)
        {
            indexMove--;
            movedThisPush = true;
        }
        else
        if (axisValue == 0) movedThisPush=false;

        //lock the index
        indexMove = Mathf.Clamp(indexMove, 0, uilistItems[index].lestObjectUi.Count-1);
        //move the cursor to object
        Vector3 newPos = uilistItems[index].lestObjectUi[indexMove].transform.position;
        // Keeps the cursor's own depth so only x and y follow the target item.
        newPos.z = cursor.cursorImage.position.z;

        // Eases toward the item each frame rather than snapping; a higher speed closes the gap
        // faster.
        cursor.cursorImage.position = Vector3.Lerp(cursor.cursorImage.position,newPos, speed * Time.deltaTime);
       
        //change to mesh mode
        if (Input.GetAxis(outModeAxis) != 0)
        {
            cursor.locking(false);
            indexList =0;
            indexMove =0;
            lockcode = true;
        }
    }

    private void UISliderSpeedCursor()
    {
        if(!speedSlider) return;
        speed = speedSlider.value;
    }
    //set spesifice value in grid mod and exit the grid mode
    public void setButtonGrup(int index, bool lockCode,  bool diraction)
    {
        indexList = index;
        mainMenu = lockCode;
        lockcode = !lockCode;
        Dircation = diraction;
        indexMove = 0;
    }
}
[System.Serializable]
public class UILists
{
    public List<Transform> lestObjectUi = new List<Transform>();
}
