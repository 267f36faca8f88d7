/*
 * Every unit with this component polls the mouse itself each frame. A right click deselects it,
 * and a left click that is not over UI raycasts from the main camera, selecting the unit only if
 * the ray hits its own transform and deselecting it otherwise. Clicking another unit therefore
 * deselects this one through its own Update. Selecting a Scout also stores it in
 * MiningManager.selectedScout.
 */
using UnityEngine;

public class UnitsSelectHandler : MonoBehaviour
{
    #region Variables
    private UnitBase myUnitBase;
    public bool isSelected;
    #endregion


    #region Builtin Methods
    private void Start()
    {
        myUnitBase = GetComponent<UnitBase>();
    }
    private void Update()
    {
        if (Input.GetMouseButtonDown(1))//Right Mouse Button
        {
            if (isSelected)
            {
                Deselect();
            }
        }
        if (Input.GetMouseButtonDown(0))//Left Mouse Button
        {
            // Clicks on UI leave the selection unchanged.
            if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
            {
                return;
            }

            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out var hit))
            {
                if (hit.transform != this.transform)
                {
                    if (isSelected) { Deselect(); }
                }
                else
                {
                    Select();
                }
            }
            else
            {
                if (isSelected)
                {
                    Deselect();
                }
            }
        }
    }
    #endregion


    #region Custom Methods
    public Color hoverColor = Color.white;
    public Color selectColor = Color.red; 

    private void Select()
    {
        isSelected = true;
        myUnitBase.myOutline.OutlineColor = selectColor;
        myUnitBase.myOutline.enabled = true;

        // The as cast yields null for units that are not Scouts.
        if ((this.myUnitBase as Scout) != null)
        {
            MiningManager.selectedScout = this.myUnitBase as Scout;
        }
    }
    private void Deselect()
    {
        isSelected = false;
        myUnitBase.DisableOutline();
        // Resets the outline colour to hoverColor before hiding it, so anything that later enables
        // the outline without Select shows hoverColor.
        myUnitBase.myOutline.OutlineColor = hoverColor;
        myUnitBase.myOutline.enabled = false;

        // Only the selected scout's own deselect clears the global scout.
        if (MiningManager.selectedScout == this.myUnitBase as Scout)
        {
            MiningManager.selectedScout = null;
        }
    }
    #endregion
}
