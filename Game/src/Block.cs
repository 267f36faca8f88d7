/*
 * Models one minable grid block: it counts hits, plays a hit animation and, on the hit that takes
 * hitsToBreak to zero or below, frees its grid tile, pays out minerals, fires a trap or drops a
 * weapon chest, spawns fracture debris and destroys itself. Start builds the break callbacks and
 * finds the renderer, highlight and mineral child objects, so BreakBlock, BlinkBlock and
 * SetHighlight depend on Start having run. Each block raycasts on left click and hands itself to
 * MiningManager. BlockManager's selection trees decide which neighbors count as selected. Hover
 * events from HoverAction drive a highlight that a tree selection locks in place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Unity.Mathematics;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using Color = UnityEngine.Color;
using Quaternion = UnityEngine.Quaternion;
using Random = UnityEngine.Random;

/// <summary>
/// Each block needs a HoverAction, whose enter and exit events Start subscribes to for the hover
/// highlight.
/// </summary>
[RequireComponent(typeof(HoverAction))]
public class Block : MonoBehaviour
{
    /// <summary>
    /// Set by the first BreakBlock call that gets past the isBreakable check and never cleared in
    /// this class.
    /// </summary>
    public bool isHitted = false;
    public bool isGoodBlock; 
    /// <summary>
    /// Chooses where Start looks for the renderer: the block's own object when true, otherwise its
    /// first child, with its last child taken as the highlight.
    /// </summary>
    public bool isEmpty;
    public MineralType mineral;
    public TrapType trap;
    public int treeID = -1; // ID to identify which tree this block belong
    public bool isBreakable = true; // Determines if the block can be destroyed
    /// <summary>
    /// Counts down per hit, and the block breaks once it reaches zero or below, so with 3 the third
    /// normal hit breaks it.
    /// </summary>
    public int hitsToBreak = 3;
    /// <summary>
    /// The four callbacks are assigned in Start, so before Start runs BreakBlock's null-conditional
    /// invoke does nothing.
    /// </summary>
    public UnityAction OnBlockBroken;
    public UnityAction OnMineralTriggered;
    public UnityAction OnTrapTriggered;
    public UnityAction OnEmptyTriggered;
    private Renderer blockRenderer;
    public Block leftNeighbor;
    public Block rightNeighbor;
    public Block upNeighbor;
    public Block downNeighbor;

    /// <summary>
    /// One of these debris prefabs is picked at random on break, so the array must hold at least
    /// one entry.
    /// </summary>
    public BlockDemolition[] fracturatedBlocks;
    public BlockState currentState;
    /// <summary>
    /// Kept apart from the four direction fields: a destroyed neighbor removes itself from this
    /// list in its OnDestroy, and HasEmptyNeighbor counts this list.
    /// </summary>
    public List<Block> Neighbors=new List<Block>();
    public enum MineralType{None, Gold,Silver,Gem,Tech,Coal}
    public enum TrapType{ None,Spike,Poison,Fire,Explosion,looter}

    private Animator myAnim;
    public GameObject blockTreeHighlight;
    public GameObject mineralSubMesh;
    private HoverAction hoverAction;

    public bool IsDug = false;
    /// <summary>
    /// Number of pickups for Gem, Gold, Tech and Coal; Silver always yields one, and analytics
    /// reports this count for traps too.
    /// </summary>
    public int numberToSpawn;
    public Color32 blockHighlightDigColor;
    public Color32 blockHoverColor;
    /// <summary>
    /// Once true, hover enter and exit leave the highlight alone, so the dig color set by
    /// SetAsTreeBlock stays.
    /// </summary>
    public bool isSelected;

    public GameObject ExplosionTrap_VFX;
    public GameObject FireTrap_VFX;
    public GameObject SpikeTrap_VFX;
    public GameObject PoisonTrap_VFX;
    public GameObject PoisonTrapObject;
    public GameObject SpikeTrapObject;
    public GameObject FireTrapObject;
    public GameObject portalTrapLotter;

    void Start()
    {
        myAnim = GetComponent<Animator>();

        OnMineralTriggered = () =>
        {
            if (mineral != MineralType.None)
            {
                Debug.Log($"Mineral triggered: {mineral}");
                if (mineral == MineralType.Gem)
                {
                    // Pickups line up along x at 0.25 spacing, so numberToSpawn 3 places them at
                    // offsets 0, 0.25 and 0.5; the prefab slots used are 0 Gold, 1 Tech, 2 Gem and
                    // 3 Coal.
                    for (int i = 0; i < numberToSpawn; i++)
                    {
                        var mineral = Instantiate(CollectorBase.Instance.pickupsPrefab[2], transform.position + new Vector3(i * 0.25f, 0f, 0f), quaternion.identity);
                        mineral.Type = Mineral.MineralType.Gem;
                        CollectorBase.Instance.AddMineral(mineral);
                    }
                }
                else if (mineral == MineralType.Gold)
                {
                    for (int i = 0; i < numberToSpawn; i++)
                    {
                        var mineral = Instantiate(CollectorBase.Instance.pickupsPrefab[0], transform.position + new Vector3(i * 0.25f, 0f, 0f), quaternion.identity);
                        mineral.Type = Mineral.MineralType.Gold;
                        CollectorBase.Instance.AddMineral(mineral);
                    }
                }
                else if (mineral == MineralType.Tech)
                {
                    for (int i = 0; i < numberToSpawn; i++)
                    {
                        var mineral = Instantiate(CollectorBase.Instance.pickupsPrefab[1], transform.position + new Vector3(i * 0.25f, 0f, 0f), quaternion.identity);
                        mineral.Type = Mineral.MineralType.Tech;
                        CollectorBase.Instance.AddMineral(mineral);
                    }
                }
                else if (mineral == MineralType.Silver)
                {
                    // Silver uses no prefab: a gray half-size cube is built half a unit above the
                    // block and given a Mineral component, and numberToSpawn is ignored.
                    GameObject silverObj = GameObject.CreatePrimitive(PrimitiveType.Cube);
                    silverObj.transform.position = transform.position + Vector3.up * 0.5f;
                    silverObj.transform.localScale = Vector3.one * 0.5f;
                    silverObj.GetComponent<Renderer>().material.color = UnityEngine.Color.gray;
                    var mineral = silverObj.AddComponent<Mineral>();
                    mineral.Type = Mineral.MineralType.Silver;
                    CollectorBase.Instance.AddMineral(mineral);
                }
                else if (mineral == MineralType.Coal)
                {
                    for (int i = 0; i < numberToSpawn; i++)
                    {
                        var mineral = Instantiate(CollectorBase.Instance.pickupsPrefab[3], transform.position + new Vector3(i * 0.25f, 0f, 0f), quaternion.identity);
                        mineral.Type = Mineral.MineralType.Coal;
                        CollectorBase.Instance.AddMineral(mineral);
                    }
                }
                // Here mineral is the field again, since the loop locals are out of scope, so the
                // event carries the mineral type name.
                AnalyticsEvents.BlockMined(mineral.ToString(), numberToSpawn);
            }
        };


        OnTrapTriggered = () =>
        {
            if (trap == TrapType.None)
            {
                return;
            }

            // Checked before the switch so the chest drops along with the trap; DropPowerUpChest
            // clears canDropWeapons, so later blocks skip this drop while the flag stays false.
            if (WeaponDiscoveryManager.Instance != null && WeaponDiscoveryManager.Instance.canDropWeapons)
            {
                DropPowerUpChest();
            }
            switch (trap)
            {
                case TrapType.Poison:
                    TriggerPoisonTrap();
                    break;
                case TrapType.Explosion:
                    TriggerExplosionTrap();
                    break;
                case TrapType.Fire:
                    TriggerFireTrap();
                    break;
                case TrapType.Spike:
                    TriggerSpikeTrap();
                    break;
                case TrapType.looter:
                    TriggerLooterTrap();
                    break;
            }

            AnalyticsEvents.BlockMined(trap.ToString(), numberToSpawn);
        };


        OnEmptyTriggered = () =>
        {
            // During the tutorial a chest drops on every empty break without the canDropWeapons
            // check, still going through WeaponDiscoveryManager.Instance inside DropPowerUpChest.
            if (TutorialManager.Instance != null)
            {
                DropPowerUpChest();
                return;
            }
            if (WeaponDiscoveryManager.Instance != null && WeaponDiscoveryManager.Instance.canDropWeapons)
            {
                DropPowerUpChest();
            }
        };


        OnBlockBroken = () =>
        {
            if (AudioManager.Instance)
            {
                AudioManager.Instance.PlaySFX(SoundKey.Rock_Destroyed_Var, default, transform.position);
            }
            // Frees the tile under the block, on the grid nearest to it, before any payout runs.
            GridSystem.Instance.GetNearestGrid(transform.position).SetTileWalkable(transform.position);
            // Only a pure mineral block or a pure trap block gets its own callback; a block with
            // both set, or with neither, falls through to OnEmptyTriggered.
            if (mineral != MineralType.None && trap == TrapType.None)
            {
                OnMineralTriggered?.Invoke();
            }

            else if (trap != TrapType.None && mineral == MineralType.None)
            {
                OnTrapTriggered?.Invoke();

            }
            else
            {

                OnEmptyTriggered?.Invoke();
            }
            // Debris is spawned and blown apart at the same spot before Destroy removes this block
            // at the end of the frame.
            var debris = Instantiate(fracturatedBlocks[UnityEngine.Random.Range(0, fracturatedBlocks.Length)], this.transform.position, Quaternion.identity);
            debris.Demolition();
            Destroy(gameObject);
        };

        // Get the Renderer component for changing color
        if (isEmpty)
        {
            blockRenderer = transform.GetComponent<Renderer>();
                
        }
        else
        {
            // Non-empty blocks expect the mesh renderer on child 0 and the highlight object as the
            // last child.
            blockRenderer = transform.GetChild(0).GetComponent<Renderer>();
            blockTreeHighlight = transform.GetChild(this.transform.childCount - 1).gameObject;
        }

      
        // Mineral meshes sit at fixed child slots 2 to 5 for Gold, Tech, Gem and Coal; Silver and
        // None leave mineralSubMesh unset.
        if (mineral == MineralType.Gold)
        {
            transform.GetChild(2).gameObject.SetActive(true);
            mineralSubMesh = transform.GetChild(2).gameObject;
        }
        
        if (mineral == MineralType.Tech)
        {
            transform.GetChild(3).gameObject.SetActive(true);
            mineralSubMesh = transform.GetChild(3).gameObject;
        }
        
        if(mineral == MineralType.Gem)
        {
            transform.GetChild(4).gameObject.SetActive(true);
            mineralSubMesh = transform.GetChild(4).gameObject;
        }
       
        if(mineral == MineralType.Coal)
        {
            transform.GetChild(5).gameObject.SetActive(true);
            mineralSubMesh = transform.GetChild(5).gameObject;
        }
        
        // Runs after the mineral mesh was switched on, so the Hidden state turns it straight back
        // off until SetState(Showin) is called.
        SetState(BlockState.Hidden);
        hoverAction = GetComponent<HoverAction>();
        // These handlers are removed again in OnDisable.
        if (hoverAction != null)
        {
            hoverAction.OnHoverEnter  += EnableOutline;
            hoverAction.OnHoverExit += DisableOutline;
        }
    }
    void DropPowerUpChest()
    {
        // Picks one prefab at random from weaponDropPrefabs, which must hold at least one entry,
        // and places it on the block.
        Instantiate(WeaponDiscoveryManager.Instance.weaponDropPrefabs[UnityEngine.Random.Range(0,WeaponDiscoveryManager.Instance.weaponDropPrefabs.Length)], transform.position + new Vector3(0f,0f, 0f), Quaternion.identity);
        WeaponDiscoveryManager.Instance.canDropWeapons = false;
        WeaponDiscoveryManager.Instance.OnDropSpawnedButNotPicked();
    }
    private void OnDisable()
    {
        if (hoverAction != null)
        {
            hoverAction.OnHoverEnter -= EnableOutline;
            hoverAction.OnHoverExit -= DisableOutline;
        }

    }
    /// <summary>
    /// Deals one hit, or with instaDig removes 1000 hits at once, plays a hit animation and breaks
    /// the block when hitsToBreak drops to zero or below.
    /// </summary>
    public void BreakBlock(bool instaDig =false)
    {
        if (!isBreakable) {
            Debug.Log("This block cannot be broken.");
            return;
        }
        if (!isHitted)
        {
            isHitted = true;
        }

        if (instaDig)
        {
            // Any block with 1000 or fewer hits left breaks on this call; with 3 left it goes to
            // -997.
            hitsToBreak -= 1000;
        }
        else
        {
            hitsToBreak--;
        }
       

        // Random.Range with ints excludes the upper bound, so this picks Hit1 or Hit2.
        string animToPlay = "Hit" + UnityEngine.Random.Range(1, 3).ToString();
        myAnim.SetTrigger(animToPlay);

        if (hitsToBreak <= 0)
        {
            OnBlockBroken?.Invoke();
        }
    }
    /// <summary>
    /// Returns the treeID of the first neighbor in left, right, up, down order that belongs to a
    /// tree, or null when none does.
    /// </summary>
    Nullable<int> FindNeighborTreeID()
    {
        foreach (var neighbor in GetNeighbors())
        {
            if (neighbor != null && neighbor.treeID != -1)
            {
                return neighbor.treeID;
            }
        }
        return null;
    }

    /// <summary>
    /// A side with no block, including one already destroyed because Unity's comparison treats
    /// destroyed objects as null, counts the same as a selected neighbor.
    /// </summary>
    bool HasEmptyOrSelectedNeighbor()
    {
        if (leftNeighbor == null || BlockManager.Instance.IsBlockSelected(leftNeighbor)) return true;
        if (rightNeighbor == null || BlockManager.Instance.IsBlockSelected(rightNeighbor)) return true;
        if (upNeighbor == null || BlockManager.Instance.IsBlockSelected(upNeighbor)) return true;
        if (downNeighbor == null || BlockManager.Instance.IsBlockSelected(downNeighbor)) return true;
        return false;
    }
    /// <summary>
    /// Needs a highlight object with a MeshRenderer; the color goes to the shader's _Change_Color
    /// and visibility is set through _Alpha, 0.1 when on and 0 when off.
    /// </summary>
    public void SetHighlight(bool isHighlighted,UnityEngine.Color32 color)
    {
        if(blockTreeHighlight == null)
        {
            return;
        }

        if (blockTreeHighlight.GetComponent<MeshRenderer>() == null)
        {
            return;
        }

        // should work for empty tiles as well 
        blockTreeHighlight.GetComponent<MeshRenderer>().material.SetColor("_Change_Color", color);

        if (isHighlighted)
        {
            blockTreeHighlight.GetComponent<MeshRenderer>().material.SetFloat("_Alpha", 0.1f);
        }
        else
        {
            blockTreeHighlight.GetComponent<MeshRenderer>().material.SetFloat("_Alpha", 0f);
        }
    }
    /// <summary>
    /// Builds a new list on each call in left, right, up, down order, skipping absent sides, so it
    /// holds zero to four blocks.
    /// </summary>
    public List<Block> GetNeighbors()
    {
        List<Block> neighbors = new List<Block>();
        if (leftNeighbor != null)
        {
            neighbors.Add(leftNeighbor);
        }
        if(rightNeighbor != null)
        {
            neighbors.Add(rightNeighbor);
        }
        if(upNeighbor != null) 
        {
            neighbors.Add(upNeighbor);
        }
        if(downNeighbor != null)
        {
            neighbors.Add(downNeighbor);
        }
        return neighbors;
    }
    /// <summary>
    /// Coroutine that tints the block for 0.2 seconds and then restores the color read at its
    /// start, using the renderer found in Start.
    /// </summary>
    public IEnumerator BlinkBlock(UnityEngine.Color blinkColor)
    {
        UnityEngine.Color originalColor = blockRenderer.material.color;
        blockRenderer.material.color = blinkColor;
        yield return new WaitForSeconds(0.2f);
        blockRenderer.material.color = originalColor;
    }
    public void SetState(BlockState newState)
    {
        currentState = newState;
        UpdateMaterial();
      
    }
    /// <summary>
    /// Only Hidden and Showin change anything, and blocks without a mineral mesh, such as Silver or
    /// None, are left alone.
    /// </summary>
    void UpdateMaterial()
    {
        if (mineralSubMesh == null)
        {
            return;
        }
        switch (currentState)
        {
            case BlockState.Hidden:
                mineralSubMesh.SetActive(false);
                break;
            case BlockState.Showin:
                mineralSubMesh.SetActive(true);
                break;
        }
    }
    /// <summary>
    /// Marks the block dug and, while the tutorial is before step 21, reports BlockDug to it and
    /// hides the arrow indicator.
    /// </summary>
    public void SetDug()
    {
        IsDug = true;
       
        if (TutorialManager.Instance != null)
        {
            if (TutorialManager.CurrentStepNumber < 21)
            {
                TutorialManager.Instance.OnEventTriggered("BlockDug");
                ArrowIndicator.Instance.DisableTheIndicator();
            }
        } 
        
    }
    /// <summary>
    /// Paints the dig color and sets isSelected, which stops hover from changing the highlight
    /// afterward; nothing in this class clears isSelected.
    /// </summary>
    public void SetAsTreeBlock()
    {
        SetHighlight(true, blockHighlightDigColor);
        isSelected = true;
    }
    public void SetDefaultColor()
    {
    }

    /// <summary>
    /// Removes this block from each listed neighbor's Neighbors list so their HasEmptyNeighbor
    /// counts drop; the neighbors' direction fields are left as they are.
    /// </summary>
    void OnDestroy()
    {
        for (int i = 0; i < Neighbors.Count; i++)
        {
            Block targetNearby = Neighbors[i];
            if (targetNearby != null)
            {
                targetNearby.ReCalculateNeighbors(this);
            }
        }
    }
    private void Update()
    {
        // Every block runs this each frame; only a left click whose raycast hits this block's own
        // collider while the pointer is not over UI reaches MiningManager.
        Vector3 screenPos = Input.mousePosition;

        Ray ray = Camera.main.ScreenPointToRay(screenPos);
        RaycastHit hit;
        if (Input.GetMouseButtonDown(0))
        {
            if (Physics.Raycast(ray, out hit))
            {
                if (hit.collider != null)
                {
                    if (hit.collider.gameObject == this.gameObject)
                    {
                        if (!EventSystem.current.IsPointerOverGameObject())
                        {
                            // Check if the mouse launched a raycast and hit this collider
                            MiningManager.Instance.OnBlockClicked(this);
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Removes one occurrence of the given block from Neighbors; a block not in the list is
    /// ignored.
    /// </summary>
    public void ReCalculateNeighbors( Block targetToRemove)
    {
        // Check if the list contains the target before removing
        if (Neighbors.Contains(targetToRemove))
        {
            Neighbors.Remove(targetToRemove);
        }
    }

    /// <summary>
    /// The Poisoned flag is set before the trigger call, while the other traps set their flag after
    /// theirs.
    /// </summary>
    void TriggerPoisonTrap()
    {
        Debug.Log("Poison trap triggered!");
        GameObject poison = Instantiate(PoisonTrapObject, transform.position, Quaternion.identity);
        poison.GetComponent<Trap>().Poisoned = true;
        poison.GetComponent<Trap>().OnPoisonTrapTrigger(PoisonTrap_VFX);
    }

    /// <summary>
    /// Spawns the FireTrapObject prefab, then sets Explosioned after OnExplosionTrapTrigger has
    /// run.
    /// </summary>
    void TriggerExplosionTrap()
    {
        Debug.Log("Explosion trap triggered!");
        GameObject explosion = Instantiate(FireTrapObject, transform.position, Quaternion.identity);
        explosion.GetComponent<Trap>().OnExplosionTrapTrigger(ExplosionTrap_VFX);
        explosion.GetComponent<Trap>().Explosioned = true;
    }

    void TriggerFireTrap()
    {
        Debug.Log("Fire trap triggered!");
        GameObject fire = Instantiate(FireTrapObject, transform.position, Quaternion.identity);
        fire.GetComponent<Trap>().OnFireTrapTrigger(FireTrap_VFX);
        fire.GetComponent<Trap>().Fired = true;
    }
    void TriggerSpikeTrap()
    {
        Debug.Log("Spike trap triggered!");
        GameObject spike = Instantiate(SpikeTrapObject, transform.position, Quaternion.identity);
        spike.GetComponent<Trap>().OnSpikeTrapTrigger(SpikeTrap_VFX);
        spike.GetComponent<Trap>().Spiked = true;
    }
    /// <summary>
    /// Opens a looter portal half a unit above the block; unlike the other traps it logs nothing
    /// and sets no flag.
    /// </summary>
    void TriggerLooterTrap()
    {
        GameObject portal = Instantiate(portalTrapLotter, transform.position + new Vector3(0f, 0.5f, 0f), Quaternion.identity);
        portal.GetComponent<LotterPortal>().OpenPortal();
    }
    /// <summary>
    /// Shows the hover color only for unselected blocks.
    /// </summary>
    public void EnableOutline()
    {
        if (isSelected)
        {
            return;
        }
        SetHighlight(true, blockHoverColor);
    }

    /// <summary>
    /// Hides the highlight on hover exit, again skipping selected blocks so their dig color stays.
    /// </summary>
    public void DisableOutline()
    {
        if (isSelected)
        {
            return;
        }
        SetHighlight(false, blockHoverColor);
    }

    /// <summary>
    /// True when Neighbors holds three or fewer blocks, so a block that starts with four turns true
    /// once any one of them is destroyed.
    /// </summary>
    public bool HasEmptyNeighbor()
    {
        if (Neighbors.Count <= 3)
        {
            return true;
        }
        return false;
        
    }
}
