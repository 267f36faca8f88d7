/*
 * Runs tower placement in build mode as a persistent singleton. Each frame it projects the mouse
 * or joystick cursor onto groundMask, snaps the hit to the nearest grid point, and judges the tile
 * valid when it is neither occupied nor taken. It then moves a ghost copy of the selected prefab
 * with a range ring and a gradient disc; with no ground hit, it previews the free tile nearest the
 * player instead. A click on a snapped tile goes to HandleBuildingPlacement, which pays for,
 * spawns and records the tower and marks the grid. Each build destroys the preview, and the next
 * UpdatePreview rebuilds it and replays the radius animation.
 */
using System.Collections.Generic;
using DG.Tweening;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.Universal;


public class ObjectPlacer : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; later copies destroy themselves.
    /// </summary>
    public static ObjectPlacer Instance;
    /// <summary>
    /// This is static, so the count outlives this instance and scene loads. HandleBuildingPlacement
    /// increments it just before CheckBuildAchievements compares it with
    /// NumberTowerBuiltToAchievement.
    /// </summary>
    public static int TowerBuilt = 0;

    /// <summary>
    /// currentObjectIndex picks the prefab used for the preview, the cost check, the range ring and
    /// spawning.
    /// </summary>
    public List<TurretBase> towerPrefabs;
    public List<Sprite> towerIcons;
    public List<Sprite> disabledTowerIcons;

    /// <summary>
    /// Shared by every fill material and built only once, by the first Awake that finds it null.
    /// </summary>
    private static Texture2D cachedGradientTexture;
    /// <summary>
    /// Keyed by the snapped position. Dictionary lookups use Vector3.Equals, which compares
    /// exactly, so only a position produced by the same snapping matches.
    /// </summary>
    public Dictionary<Vector3, GameObject> placedObjects = new Dictionary<Vector3, GameObject>();

    public int currentObjectIndex = 0;
    private int buildingTileRad = 0;
    private Vector3 lastTilePosition = Vector3.zero;
    /// <summary>
    /// This starts at Vector3.zero, so a first tile snapped to the origin does not replay the
    /// radius animation from Update; CreatePreview plays it anyway.
    /// </summary>
    private Vector3 lastHighlightedPosition;

    [SerializeField] private int NumberTowerBuiltToAchievement = 2;
    public TurretBase towerToGamble;

    [Header("Preview Settings")]
    public Material validPlacementMaterial;
    public Material invalidPlacementMaterial;
    [Range(0f, 1f)]
    public float previewOpacity = 0.4f;
    public LayerMask groundMask;

    [Header("Range Visualization Settings")]
    [Tooltip("Color of the outer ring when placement is valid")]
    public Color validRingColor = new Color(0.2f, 1f, 0.2f, 1f);
    [Tooltip("Color of the outer ring when placement is invalid")]
    public Color invalidRingColor = new Color(1f, 0.2f, 0.2f, 1f);

    [Tooltip("Color of the center gradient fill when placement is valid. Alpha controls opacity.")]
    public Color validFillColor = new Color(0.2f, 1f, 0.2f, 0.15f);
    [Tooltip("Color of the center gradient fill when placement is invalid. Alpha controls opacity.")]
    public Color invalidFillColor = new Color(1f, 0.2f, 0.2f, 0.15f);

    [Range(0.01f, 0.2f)]
    public float ringWidth = 0.03f;

    [Header("Internal")]
    private GameObject previewInstance;

    private GameObject previewRadiusRoot;
    private GameObject previewRadiusRing;
    private GameObject previewRadiusFill; // The single mesh replacing Disc+Plane

    /// <summary>
    /// Both tweens are killed before new ones start and in DestroyPreview, so rapid tile changes
    /// never stack tweens.
    /// </summary>
    private Tween radiusScaleTween;
    private Tween radiusFadeTween;

    // Track color state & Animation State
    private bool lastIsValidState;

    public List<RecycleTower> recycleTowers = new List<RecycleTower>();
    public List<JunkTower> junkTowers = new List<JunkTower>();
    public List<DecoyTower> decoyTowers = new List<DecoyTower>();

    private bool firstFrame = true;
    /// <summary>
    /// This flag is only ever cleared: by a max-level tower in CheckBuildAchievements, or by any
    /// upgraded tower in AchievemitnNotUpgeade. Nothing in this class sets it back to true.
    /// </summary>
    private bool notUpgraded = true;

    /// <summary>
    /// Counted during each full-grid check and zeroed when not every tower is at max level. Once
    /// allmax is true, later full-grid checks unlock the achievement instead of counting.
    /// </summary>
    int maxLevelCount = 0;
    private bool allmax = false;

    // Initialize the singleton instance
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }

        // This runs even on a duplicate that is about to be destroyed, but the null check means
        // only one texture is generated.
        if (cachedGradientTexture == null)
        {
            cachedGradientTexture = GenerateGradientTexture();
        }
    }

    void Start()
    {
        // Replaces the lists the field initializers made, so anything added before Start is
        // dropped.
        recycleTowers = new List<RecycleTower>();
        junkTowers = new List<JunkTower>();
        decoyTowers = new List<DecoyTower>();
    }

    void Update()
    {
        // Skips placement and preview updates while the pointer is over UI, so clicking a button
        // never places a tower.
        if (EventSystem.current.IsPointerOverGameObject())
            return;

        // Uses the joystick cursor only while one is present and in use; otherwise it uses the
        // mouse position.
        var mousePos = JoystickAimingCursor.instance != null && JoystickAimingCursor.instance.IsUsingJoystick() ? (Vector3)JoystickAimingCursor.instance.GetCursorPosition() : Input.mousePosition;
        Ray ray = Camera.main.ScreenPointToRay(mousePos);

        if (Physics.Raycast(ray, out var hit, 10000f, groundMask) && UIManager.Instance.IsBuildMode())
        {
            var nearestGrid = GridSystem.Instance.GetNearestGrid(hit.point);
            Vector3 snappedPosition = nearestGrid.GetNearestPointOnGrid(hit.point);
            lastTilePosition = snappedPosition;

            bool isNotOccupied = !nearestGrid.IsPositionOccupied(snappedPosition);
            bool isPositionTaken = nearestGrid.IsPositionTaken(snappedPosition);
            // The fallback branch also requires IsTileExist; here only the occupied and taken
            // flags decide.
            bool isValid = isNotOccupied && !isPositionTaken;

            if (nearestGrid.IsNewTile(snappedPosition))
                nearestGrid.RestorePreviousTiles();

            // The radius pop-in animation replays only when the snapped tile changes, while
            // UpdatePreview below still runs every frame.
            if (snappedPosition != lastHighlightedPosition)
            {
                lastHighlightedPosition = snappedPosition;
                AnimateRadiusPlacement(snappedPosition, isValid);
            }

            UpdatePreview(snappedPosition, isValid);

            // This is the only branch that can place a tower; the fallback shows a preview but
            // does not react to clicks.
            if (Input.GetMouseButtonDown(0) || (JoystickAimingCursor.instance != null && JoystickAimingCursor.instance.IsUsingJoystick() && JoystickAimingCursor.instance.leftClickAction.action.WasPressedThisFrame()))
            {
                HandleBuildingPlacement(snappedPosition, isValid, nearestGrid);
            }
        }
        else if (UIManager.Instance.IsBuildMode())
        {
            HandleGridSnappingFallback();
        }
    }

    private void HandleBuildingPlacement(Vector3 snappedPosition, bool isValid, GridManager targetGrid)
    {
        Vector3 position = snappedPosition;
        // An existing tower at exactly this key returns without any feedback, before the cost
        // check.
        if (placedObjects.ContainsKey(position)) 
            return;

        // ✅ Check resources before placing
        if (isValid
            && EconomyManager.Instance.CanAffordMineral(
                towerPrefabs[currentObjectIndex].goldCost,
                towerPrefabs[currentObjectIndex].techCost
            ))
        {
            // CheckBuildAchievements runs before placedObjects holds the new tower, so its
            // full-grid comparison counts only the earlier towers.
            TowerBuilt++;
            CheckBuildAchievements();
            Building newObj = Instantiate(towerPrefabs[currentObjectIndex], snappedPosition, Quaternion.identity);
            var effectsComponent = PlayerController.Instance.gameObject.GetComponent<coinEffects>();
            
            if (effectsComponent)
            {
                // The coinEffects on the player receives the gold cost before its effect starts at
                // the build spot.
                effectsComponent.cost = newObj.gameObject.GetComponent<TurretBase>().goldCost;
                effectsComponent.startCoinEffect(snappedPosition);  
            }
            
            // ✅ Deduct resource cost
            EconomyManager.Instance.SpendMineral("Gold", newObj.goldCost);
            EconomyManager.Instance.SpendMineral("Tech", newObj.techCost);

            // Track the object
            placedObjects[position] = newObj.gameObject;

            // Update the nearest grid's occupancy
            targetGrid.MarkPositionOccupied(snappedPosition, true);
            targetGrid.SetTileUnwalkable(snappedPosition);

            if (AudioManager.Instance)
            {
                AudioManager.Instance.PlaySFX(SoundKey.towerBuild, position: targetGrid.transform.position);
            }
            
            // The preview is re-created on the next update.
            DestroyPreview(); // This destroys renderer and fade tweens.
            
            if(PhaseManager.Instance.currentPhase == PhaseManager.Phase.Preparing)
            {
                targetGrid.ToggleFootprints(true);
            }
            
            // Each as-cast is null unless the tower is that type, and the UnityEngine.Object bool
            // conversion treats null as false. The else-if chain puts a tower in at most one list,
            // checking recycle, junk and decoy in that order.
            if (newObj as RecycleTower)
            {
                recycleTowers.Add(newObj as RecycleTower);
            }
            else if (newObj as JunkTower)
            {
                junkTowers.Add(newObj as JunkTower);
            }
            else if (newObj as DecoyTower)
            {
                decoyTowers.Add(newObj as DecoyTower);
            }

            TurretBase turret = newObj as TurretBase;
            AnalyticsEvents.Towers("built",turret.turretStats.turretName,turret.currentUpgradeLevel);

            
            
        }
        else
        {
            // Reached when the tile is invalid or the cost is unaffordable, but feedback comes
            // only for a shortfall. Example: a cost of 50 gold and 0 tech with 30 gold held plays
            // the can't-afford sound and calls only NotEnoughGold. An invalid tile with enough
            // minerals gives no feedback.
            int gold = towerPrefabs[currentObjectIndex].goldCost;
            int tech = towerPrefabs[currentObjectIndex].techCost;
            
            float goldCount = EconomyManager.Instance.GetMineralAmount("Gold");
            float techCount = EconomyManager.Instance.GetMineralAmount("Tech");

            if (goldCount < gold || techCount < tech)
            {
                AudioManager.Instance.PlaySFX(SoundKey.UI_CantAfford);
                if (goldCount < gold)
                {
                    UIManager.Instance.NotEnoughGold();
                }
                if (techCount < tech)
                {
                    UIManager.Instance.NotEnoughTech();
                }
            }
        }
    }


    private void HandleGridSnappingFallback()
    {
        var playerPosition = PlayerController.Instance.transform.position;
        var nearestGrid = GridSystem.Instance.GetNearestGrid(playerPosition);

        Vector3? nearestPosition = nearestGrid.FindNearestAvailableTile(playerPosition);
        if (nearestPosition.HasValue)
        {
            lastTilePosition = nearestPosition.Value;

            bool isNotOccupied = !nearestGrid.IsPositionOccupied(nearestPosition.Value);
            bool tilesExist = nearestGrid.IsTileExist(nearestPosition.Value);
            bool isNotTaken = !nearestGrid.IsPositionTaken(nearestPosition.Value);
            bool isValid = isNotOccupied && tilesExist && isNotTaken;
            
            if (nearestGrid.IsNewTile(nearestPosition.Value))
                nearestGrid.RestorePreviousTiles();

            if (nearestPosition.Value != lastHighlightedPosition)
            {
                lastHighlightedPosition = nearestPosition.Value;
                AnimateRadiusPlacement(nearestPosition.Value, isValid); 
            }
            
            UpdatePreview(nearestPosition.Value, isValid);
        }
    }

    public void CheckBuildAchievements()
    {
        // Checked on every call, so once the threshold is reached, each later build requests the
        // same unlock again.
        if (NumberTowerBuiltToAchievement <= TowerBuilt && AchievementsManager.Instance)
        {
            AchievementsManager.Instance.UnlockSteamAchievement("NEW_ACHIEVEMENT_1_2");
        }

        GridSystem gridSystem = GridSystem.Instance;

        // The upgrade achievement path runs only while the number of recorded towers equals
        // gridNumber().
        if (placedObjects.Count == gridSystem.gridNumber())
        {
            if (allmax)
            {
                if (AchievementsManager.Instance)
                {
                    AchievementsManager.Instance.UnlockSteamAchievement("NEW_ACHIEVEMENT_1_3");
                }
            }
            else
            {
                // Example: three towers all at max level give maxLevelCount 3, so allmax becomes
                // true, but the unlock waits for a later call with the grid still full. If only
                // two of three are at max level, the count resets to 0.
                foreach (var item in placedObjects)
                {
                    if (item.Value.GetComponent<TurretBase>().levelMax())
                    {
                        notUpgraded = false;
                        maxLevelCount++;
                    }
                }

                if (maxLevelCount >= placedObjects.Count)
                {
                    allmax = true;
                }
                else
                {
                    maxLevelCount = 0;
                }
            }
        }
    }

    public void AchievemitnNotUpgeade(bool wingame)
    {
        // Unlocks only if no recorded tower has an upgrade level above 0 and no earlier max-level
        // tower cleared notUpgraded. With no towers recorded and the flag still set, it unlocks.
        foreach (var item in placedObjects)
        {
            if (item.Value.GetComponent<TurretBase>().currentUpgradeLevel > 0)
            {
                notUpgraded = false;
                break;
            }
        }

        if (notUpgraded && AchievementsManager.Instance)
        {
            AchievementsManager.Instance.UnlockSteamAchievement("NEW_ACHIEVEMENT_1_8");
        }
    }

    // --- INDICATOR LOGIC ---

    void UpdatePreview(Vector3 position, bool isValid)
    {
        // Re-create preview if it was destroyed (e.g. after building)
        // or just ensure it's active
        if (previewInstance == null)
        {
             CreatePreview(); // This will recreates radius and animates it
        }
        
        if (previewInstance != null)
        {
            previewInstance.transform.position = position;
            previewInstance.SetActive(true);

            if (isValid != lastIsValidState || firstFrame)
            {
                SetPreviewColor(isValid);
                AnimateRadiusColors(isValid);
                lastIsValidState = isValid;
                firstFrame = false;
            }
        }
    }

    public void CreatePreview()
    {
        // Destroying first keeps at most one preview and its radius visuals alive.
        DestroyPreview();

        Building prefab = towerPrefabs[currentObjectIndex];
        previewInstance = Instantiate(prefab.gameObject);
        
        previewInstance.transform.rotation = Quaternion.identity;

        // Disabling every script on the copy keeps it from running tower behaviour, such as
        // targeting, while it serves only as a ghost.
        foreach (var script in previewInstance.GetComponentsInChildren<MonoBehaviour>())
        {
            script.enabled = false;
        }

        // --- SETUP RADIUS VISUALS ---
        CreateRadiusVisual();
        
        // Forces the next UpdatePreview to apply colors even if validity matches lastIsValidState.
        firstFrame = true;
        
        // Trigger Animation!
        AnimateRadiusPlacement(previewInstance.transform.position, true);
    }
    
    private void AnimateRadiusPlacement(Vector3 position, bool isValid)
    {
        if (previewRadiusRoot == null) return;
        
        // Reset
        TurretBase turret = towerPrefabs[currentObjectIndex].GetComponent<TurretBase>();
        // Falls back to 5 when the prefab has no TurretBase. The root is scaled uniformly to this
        // value and the ring points lie on a unit circle, so a range of 4 gives a ring of radius
        // 4.
        float range = turret != null ? turret.turretStats.attackRange : 5f;
        
        // Kill existing tweens if any (e.g. fast scrolling)
        radiusScaleTween?.Kill();
        radiusFadeTween?.Kill();

        // Start small & transparent
        previewRadiusRoot.transform.localScale = Vector3.zero;
        
        // Target colors
        Color targetRingColor = isValid ? validRingColor : invalidRingColor;
        Color targetFillColor = isValid ? validFillColor : invalidFillColor;

        // Ring and fill begin with the target RGB at zero alpha, so the fade only has to change
        // alpha.
        if (previewRadiusRing != null)
        {
            var ringRenderer = previewRadiusRing.GetComponent<LineRenderer>();
            Color startRingColor = targetRingColor;
            startRingColor.a = 0f;
            ringRenderer.startColor = ringRenderer.endColor = startRingColor;
        }

        Material fillMat = null;
        if (previewRadiusFill != null)
        {
            fillMat = previewRadiusFill.GetComponent<MeshRenderer>().material;
            Color startFillColor = targetFillColor;
            startFillColor.a = 0f;
            fillMat.color = startFillColor;
        }

        // Animate Scale
        radiusScaleTween = previewRadiusRoot.transform.DOScale(range, 0.4f)
            .SetEase(Ease.OutBack);

        // Animate Fade (in)
        // We animate alpha from 0 to target alpha
        float fadeProgress = 0f;
        // Drives a progress value from 0 to 1 over 0.4 s and sets each alpha to progress times its
        // target. A fill alpha of 0.15 at progress 0.5 becomes 0.075. The colors are captured when
        // the tween starts.
        radiusFadeTween = DOTween.To(() => fadeProgress, x => {
            fadeProgress = x;
            if (previewRadiusRing != null)
            {
                var lr = previewRadiusRing.GetComponent<LineRenderer>();
                Color c = targetRingColor;
                c.a = Mathf.Lerp(0f, targetRingColor.a, fadeProgress);
                lr.startColor = lr.endColor = c;
            }
            if (fillMat != null) 
            {
                Color c = targetFillColor;
                c.a = Mathf.Lerp(0f, targetFillColor.a, fadeProgress);
                fillMat.color = c;
            }
        }, 1f, 0.4f).SetEase(Ease.OutQuad);
    }
    
    private void AnimateRadiusColors(bool isValid)
    {
        if (previewRadiusRing == null) return;
        
        Color newRingColor = isValid ? validRingColor : invalidRingColor;
        Color newFillColor = isValid ? validFillColor : invalidFillColor;
        
        // Instant update for color switch
        var lr = previewRadiusRing.GetComponent<LineRenderer>();
        // Reads the alpha the fade tween has reached, so a validity switch changes hue without
        // jumping the fade.
        float currentAlpha = lr.startColor.a;
        
        // Update RGB but keep the current alpha.
        Color nextRingColor = newRingColor; nextRingColor.a = currentAlpha;
        lr.startColor = lr.endColor = nextRingColor;
        
        if (previewRadiusFill != null)
        {
            var mat = previewRadiusFill.GetComponent<MeshRenderer>().material;
            float fillAlpha = mat.color.a;
            Color nextFillColor = newFillColor; nextFillColor.a = fillAlpha;
            mat.color = nextFillColor;
        }
    }

    private void CreateRadiusVisual()
    {
        // Root Container
        previewRadiusRoot = new GameObject("RadiusVisualRoot");
        // Parenting under the preview means Destroy(previewInstance) also removes the radius
        // visuals.
        previewRadiusRoot.transform.SetParent(previewInstance.transform);
        previewRadiusRoot.transform.localPosition = Vector3.zero;
        previewRadiusRoot.transform.localScale = Vector3.one;

        // 1. OUTER RING (LineRenderer)
        previewRadiusRing = new GameObject("Ring");
        previewRadiusRing.transform.SetParent(previewRadiusRoot.transform);
        previewRadiusRing.transform.localPosition = Vector3.zero;
        
        LineRenderer lr = previewRadiusRing.AddComponent<LineRenderer>();
        lr.useWorldSpace = false;
        lr.loop = true;
        // 60 points closed by loop give a 6 degree step around the unit circle, drawn at y 0.1,
        // above the fill at 0.05.
        lr.positionCount = 60;
        lr.widthMultiplier = ringWidth; // Uses the ringWidth variable
        
        Shader shader = Shader.Find("Mobile/Particles/Additive");
        if (shader == null)
        {
            shader = Shader.Find("Sprites/Default");
        }
        lr.material = new Material(shader);

        for(int i=0; i<lr.positionCount; i++)
        {
            float angle = i * Mathf.PI * 2f / lr.positionCount;
            lr.SetPosition(i, new Vector3(Mathf.Cos(angle), 0.1f, Mathf.Sin(angle)));
        }

        // 2. GRADIENT FILL (QUAD)
        // The root is scaled by the attack range, so a local scale of 2
        // gives a final diameter of 2 * range.
        
        previewRadiusFill = GameObject.CreatePrimitive(PrimitiveType.Quad);
        previewRadiusFill.name = "GradientFill";
        previewRadiusFill.transform.SetParent(previewRadiusRoot.transform);
        previewRadiusFill.transform.localPosition = new Vector3(0, 0.05f, 0);
        previewRadiusFill.transform.localRotation = Quaternion.Euler(90, 0, 0);
        
        // Scale 2 makes it a 2x2 square centered at 0, meaning radius 1.
        // When parent scales by Range (e.g. 4), this becomes 8 (diameter) -> Radius 4. Correct!
        previewRadiusFill.transform.localScale = Vector3.one * 2f; 
        
        // Reset Collider
        Destroy(previewRadiusFill.GetComponent<Collider>());
        
        // Material
        Material fillMat = new Material(Shader.Find("Sprites/Default"));
        fillMat.mainTexture = cachedGradientTexture;
        // 2900 is just below the Transparent queue of 3000, so the fill draws before default
        // transparent objects.
        fillMat.renderQueue = 2900;
        // Sprites/Default uses the texture's alpha.
        
        previewRadiusFill.GetComponent<MeshRenderer>().material = fillMat;
    }
    
    private Texture2D GenerateGradientTexture()
    {
        int width = 128;
        int height = 128;
        Texture2D tex = new Texture2D(width, height);
        tex.wrapMode = TextureWrapMode.Clamp;
        
        Vector2 center = new Vector2(width / 2f, height / 2f);
        float maxRadius = width / 2f;
        
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                float dist = Vector2.Distance(new Vector2(x, y), center);
                
                // A radial gradient fading to the edge.
                float alpha = 0f;
                // Example: at pixel (96, 64) the distance is 32 and t is 0.5, so alpha is 0.5
                // cubed, 0.125. Pixels 64 or more from the center stay at 0.
                if (dist < maxRadius)
                {
                    float t = dist / maxRadius; // 0 to 1
                    // Invert: 1 at center, 0 at edge
                    alpha = Mathf.Clamp01(1f - t); 
                    // Power for sharper fade at edge
                    alpha = Mathf.Pow(alpha, 3f); 
                }
                
                tex.SetPixel(x, y, new Color(1, 1, 1, alpha));
            }
        }
        tex.Apply();
        return tex;
    }

    private void SetPreviewColor(bool isValid)
    {
        if (previewInstance == null) return;

        // COLOR LOGIC
        Material targetMat = isValid ? validPlacementMaterial : invalidPlacementMaterial;

        if (targetMat != null)
        {
            // A fresh copy is made on every call and that one copy is shared by all renderers of
            // this preview. Its alpha becomes previewOpacity only if the shader has _Color.
            Material tempMat = new Material(targetMat);
            if (tempMat.HasProperty("_Color"))
            {
                tempMat.color = new Color(
                    tempMat.color.r,
                    tempMat.color.g,
                    tempMat.color.b,
                    previewOpacity
                );
            }

            Renderer[] renderers = previewInstance.GetComponentsInChildren<Renderer>();

            foreach (Renderer r in renderers)
            {
                // Ignore our radius visuals when swapping building colors
                if (r.gameObject == previewRadiusRing || r.gameObject == previewRadiusFill)
                    continue;

                r.material = tempMat;
            }
        }
    }

    public void DestroyPreview()
    {
        radiusScaleTween?.Kill();
        radiusFadeTween?.Kill();

        if (previewInstance)
        {
            // After Destroy, previewInstance compares equal to null, which makes UpdatePreview
            // build a new preview on the next frame.
            Destroy(previewInstance);
        }
    }

    public void SetBuildingTileSize(int tileSize)
    {
        buildingTileRad = tileSize;
    }
}
