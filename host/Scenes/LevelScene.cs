// Scenes 1 and 2, a level: camera with the health-bar controllers, ground, the HUD canvas (tagged MainGamePlayCanvas,
// child 0/2 holding the six slots UIManager fills by index), the managers, the object placer, the build grid, the
// portals and the mining blocks. The tutorial level adds the TutorialManager and its steps.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Pathfinding;
using UnityEngine.UI;
using static Build;

public static class LevelScene
{
    static int L(string layer) { return System.Math.Max(0, LayerMask.NameToLayer(layer)); }

    // lives: the base's lives in this level (the next level, scene 4, gives 3); waves: its own waves, if not the first level's.
    public static void Build(bool tutorial, int lives = 20, WaveData[] waves = null)
    {
        Prefabs.Base.maxLives = lives;
        Common.CameraAndEvents(true).AddComponent<TopDownCameraController>();
        Common.Persistent();

        var ground = Obj("Ground", null, typeof(BoxCollider));
        ground.tag = "Ground"; ground.layer = L("Ground");
        ground.transform.position = new Vector3(0, -0.5f, 0);
        ground.GetComponent<BoxCollider>().size = new Vector3(80, 1, 80);

        // The canvas: 0 HUD (0 popups, 1 weapon UI, 2 slots: 0 status, 1, 2 phase, 3 units, 4 towers, 5 start combat).
        var canvas = Common.Canvas("GameplayCanvas");
        var hud = Obj("HUD", canvas.transform);
        var popups = Obj("Popups", hud.transform);
        var weaponUI = Obj("WeaponUI", hud.transform);
        weaponUI.tag = "WeaponUI";
        Obj("WeaponIcon", weaponUI.transform, typeof(Image));
        var ammo = Obj("Ammo", weaponUI.transform);
        Obj("AmmoIcon", ammo.transform, typeof(Image));
        Obj("AmmoText", ammo.transform, typeof(TextMeshProUGUI));
        var slots = Obj("Slots", hud.transform);
        foreach (var n in new[] { "Status", "Info", "Phase", "Units", "Towers", "StartCombat" }) Obj(n, slots.transform);
        UpgradePanel(popups);

        // Managers. Those that destroy their whole object as a duplicate stand on their own objects.
        var m = Obj("Managers");
        var level = Obj("LevelManager", null, typeof(LevelManager)).GetComponent<LevelManager>();
        Set(level, "collectorBasePrefab", Prefabs.Base);
        Set(level, "collectorBasePosition", Obj("BasePosition", level.transform).transform);
        Set(level, "playerCharacterPrefab", Prefabs.Player);
        var pp = Obj("PlayerPosition", level.transform).transform;
        pp.position = new Vector3(0, 0, -3);
        Set(level, "playerPosition", pp);
        Set(level, "audioManager", Prefabs.Audio);
        Prefabs.Traps(level, tutorial);

        var phase = Obj("PhaseManager", m.transform, typeof(PhaseManager)).GetComponent<PhaseManager>();
        Set(phase, "miningPhaseColor", new Color(1f, 0.8f, 0.2f));
        Set(phase, "combatPhaseColor", new Color(0.8f, 0.1f, 0.1f));
        Set(phase, "combatArea", Obj("CombatArea", null).transform);
        Set(phase, "miningArea", Obj("MiningArea", null).transform);

        var eco = Obj("EconomyManager", m.transform, typeof(EconomyManager)).GetComponent<EconomyManager>();
        Set(eco, "startingGold", 50f);

        var unlocks = Obj("TowerUnlockSystem", m.transform, typeof(TowerUnlockSystem)).GetComponent<TowerUnlockSystem>();
        unlocks.globalUnlockConfig = UnlockConfig();
        // The level's tower-lock object: marks on each listed tower the level that unlocks it (its tooltip on a locked button).
        var towerLock = Obj("TowerLockSSystem", m.transform, typeof(TowerLockSSystem)).GetComponent<TowerLockSSystem>();
        towerLock.unlockList = unlocks.globalUnlockConfig; towerLock.levelIndex = UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex;
        Set(Obj("MultiLevelManager", m.transform, typeof(MultiLevelManager)).GetComponent<MultiLevelManager>(), "levelBuildIndices", new List<int> { 1, 2, 4 });
        Obj("GridSystem", m.transform, typeof(GridSystem));
        Obj("MiningManager", m.transform, typeof(MiningManager));
        Obj("NameManager", m.transform, typeof(NameManager)).GetComponent<NameManager>().availableNames.AddRange(new[] { "Borin", "Dala", "Grim", "Hilda", "Orik", "Thora", "Ulf", "Yrsa" });
        Obj("DiggerManager", m.transform, typeof(DiggerManager));
        Obj("CollectorManager", m.transform, typeof(CollectorManager));
        Obj("GameTimer", m.transform, typeof(GameTimer));
        var cursor = Obj("CursorManager", m.transform, typeof(CursorManager)).GetComponent<CursorManager>();
        // The cursors (0 the default, 1 the aim, 2 over what can be used, CursorTypes.CanInteract), each of one colour.
        Sprite Cursor(string n, Color c) { var s = Sprite(n); s.texture.SetPixels(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Repeat(c, 100 * 100))); return s; }
        Set(cursor, "cursors", new List<Sprite> { Cursor("Cursor", Color.white), Cursor("CursorAim", new Color(1, 1, 0)), Cursor("CursorInteract", new Color(0, 1, 0)) });
        // The gamepad cursor: its image and the build-mode prompt on the HUD; its actions bound to the gamepad (A clicks,
        // B toggles build mode, X confirms the tower).
        var pad = Obj("JoystickAimingCursor", m.transform, typeof(JoystickAimingCursor)).GetComponent<JoystickAimingCursor>();
        foreach (var (f, b) in new[] { ("moveAction", "leftStick"), ("leftClickAction", "buttonSouth"), ("rightClickAction", "buttonEast"), ("SkipClickAction", "start"),
            ("BuildingClickAction", "buttonWest"), ("AttackingClickAction", "rightTrigger"), ("PauseClickAction", "select") })
            Set(pad, f, UnityEngine.InputSystem.InputActionReference.Create(new UnityEngine.InputSystem.InputAction(f, binding: "<Gamepad>/" + b)));
        pad.canvas = canvas.GetComponent<Canvas>();
        pad.customCursor = (RectTransform)Obj("GamepadCursor", canvas.transform, typeof(Image)).transform;
        pad.buildPromptText = Obj("BuildPrompt", hud.transform, typeof(TextMeshProUGUI));
        Fill(pad.gameObject, true);
        Obj("JoystickBuildManager", m.transform, typeof(JoystickBuildManager));
        Set(Obj("JoystickHoverManager", m.transform, typeof(JoystickHoverManager)).GetComponent<JoystickHoverManager>(), "hoverLayerMask", (LayerMask)LayerMask.GetMask("Building", "Block"));
        Fill(Obj("TooltipManager", m.transform, typeof(TooltipManager)), true);
        var wd = Obj("WeaponDiscoveryManager", m.transform, typeof(WeaponDiscoveryManager)).GetComponent<WeaponDiscoveryManager>();
        var drops = new List<GameObject>();
        foreach (var (n, i) in new[] { ("AK47", 1), ("Sniper", 2), ("RPG", 3) })
        {
            var drop = Prefab(n + "Drop", typeof(SphereCollider), typeof(WeaponPickupDrop));
            drop.GetComponent<SphereCollider>().isTrigger = true;
            drop.GetComponent<WeaponPickupDrop>().weaponIndexInManager = i;
            drops.Add(Fill(drop, true));
        }
        wd.weaponDropPrefabs = drops.ToArray();
        Set(Obj("GuardPatrolSetter", m.transform, typeof(GuardPatrolSetter)).GetComponent<GuardPatrolSetter>(), "patrolPointPreviewPrefab", Prefab("PatrolPoint", typeof(MeshRenderer)));
        var pu = Obj("PowerUpManager", m.transform, typeof(PowerUpManager)).GetComponent<PowerUpManager>();
        pu.allPowerUps = PowerUps();
        Set(pu, "powerUpUIPrefab", Prefabs.PowerUpItem);
        foreach (PowerUpCategory c in System.Enum.GetValues(typeof(PowerUpCategory)))
            pu.powerUpsTypes.Add(new PowerUpManager.PowerUpsType { powerUpCategory = c, powerUpTypeIcon = Sprite(c.ToString()), powerUpTypeColor = Color.white });
        Fill(pu.gameObject, true);

        // UIManager stands among the managers (so its DontDestroyOnLoad, for root objects only, keeps it in no later
        // scene, whose HUD it could not reach); its HUD prefabs go into the canvas slots.
        var ui = Obj("UIManager", m.transform, typeof(UIManager)).GetComponent<UIManager>();
        Prefabs.Hud(ui);

        // The object placer and the build grid between the portals and the base.
        var placer = Obj("ObjectPlacer", null, typeof(ObjectPlacer)).GetComponent<ObjectPlacer>();
        placer.tag = "ObjectPlacer";
        placer.towerPrefabs = Prefabs.Towers;
        placer.towerIcons = new List<Sprite>(); placer.disabledTowerIcons = new List<Sprite>();
        foreach (var t in placer.towerPrefabs) { placer.towerIcons.Add(Sprite(t.name)); placer.disabledTowerIcons.Add(Sprite(t.name + "Off")); }
        placer.groundMask = LayerMask.GetMask("Ground");
        Obj("GambleUnitsHud", null, typeof(GambleUnitsHud));
        var grid = Obj("BuildGrid", null, typeof(GridManager)).GetComponent<GridManager>();
        grid.transform.position = new Vector3(-8, 0, 3);
        grid.width = 16; grid.height = 10;
        grid.gridTilePrefab = Prefabs.GridTile;
        Obj("LevelIntroManager", m.transform, typeof(LevelIntroManager));
        grid.footprintPrefab = Prefab("Footprint", typeof(MeshRenderer));
        grid.gambleTowerArea = Obj("GambleTowerArea", null);

        // Portals (tagged Spawner) at the far side; the enemies walk to the base at the origin.
        var wave = Obj("WaveManager", null, typeof(WaveManager)).GetComponent<WaveManager>();
        wave.Waves = waves ?? Prefabs.Waves;
        wave.autoStartNextWave = false; // each wave starts with its Defending phase
        Prefabs.EnemyDatabases(wave);
        var groups = new List<WaveManager.SpawnPointGroup>();
        var portals = new List<Transform>();
        for (int i = 0; i < 2; i++)
        {
            var portal = Obj("Portal" + i, null, typeof(Seeker), typeof(LineRenderer), typeof(pathView), typeof(EnemyPortal));
            portal.GetComponent<LineRenderer>().material = new Material(Shader.Find("Sprites/Default"));
            portal.tag = "Spawner";
            Set(portal.GetComponent<EnemyPortal>(), "portalIndex", i);
            Set(portal.GetComponent<EnemyPortal>(), "portalUIPrefab", Prefabs.WaveIcon);
            portal.transform.position = new Vector3(i == 0 ? -6 : 6, 0, 18);
            Fill(portal, true);
            portals.Add(portal.transform);
            groups.Add(new WaveManager.SpawnPointGroup { spawnPoints = new[] { portal.transform }, spawnPercentage = 50 });
        }
        wave.spawnPointGroups = groups.ToArray();
        wave.ropeGoblinSpawnPoints = portals.ToArray();
        Set(wave, "incomingWaveUIs", new List<WaveIconFollower>());
        Fill(wave.gameObject, true);
        // A door on the right-hand path: a solid box, a trigger box round it that draws the enemies to it, the player blocker.
        var door = Obj("PathDoor", null, typeof(BoxCollider), typeof(BoxCollider), typeof(AudioSource), typeof(pathDoor));
        door.transform.position = new Vector3(3, 0, 9);
        door.SetActive(!tutorial); // the level's, not the tutorial's
        door.GetComponents<BoxCollider>()[0].size = new Vector3(2, 2, 0.5f);
        door.GetComponents<BoxCollider>()[1].size = new Vector3(4, 2, 3); door.GetComponents<BoxCollider>()[1].isTrigger = true;
        Anim(door, ("Idle", 1, null, 0), ("attack", 0.3f, null, 0), ("open", 0.5f, null, 0), ("destroy", 1, null, 0));
        Set(door.GetComponent<pathDoor>(), "Health", 3f);
        Set(door.GetComponent<pathDoor>(), "preventPlayerCollider", Obj("PlayerBlocker", door.transform, typeof(BoxCollider)).GetComponent<BoxCollider>());
        var paths = Obj("CustomPathManager", null, typeof(CustomPathManager)).GetComponent<CustomPathManager>();
        paths.spawners = portals; paths.seekers = new List<Seeker>();
        paths.footprintPrefab = grid.footprintPrefab;

        Mining(tutorial);
        Prefabs.LevelPieces();
        if (tutorial) TutorialScene.Add(canvas);
        foreach (var root in new GameObject[] { m, level.gameObject }) Fill(root);
    }

    // The upgrade panel: the level texts and buttons, and three special-upgrade buttons (each: 0 text, 1 lock).
    static void UpgradePanel(GameObject parent)
    {
        var panel = Obj("UpgradePanel", parent.transform, typeof(UpgradeUI));
        var up = panel.GetComponent<UpgradeUI>();
        up.ShowUpgrades = Obj("ShowUpgrades", panel.transform);
        up.specialUpgradeBtns = Obj("SpecialUpgrades", up.ShowUpgrades.transform);
        for (int i = 0; i < 3; i++)
        {
            var b = Common.Button(up.specialUpgradeBtns, "Special" + i);
            b.gameObject.AddComponent<TooltipTrigger>();
            Obj("Lock", b.transform, typeof(Image));
        }
        foreach (var (n, f) in new[] { ("Damage", "damageButton"), ("Range", "attackRangeButton"), ("FireRate", "firerateButton") })
            Set(up, f, Common.Button(up.ShowUpgrades, n));
        foreach (var f in new[] { "damageLevelText", "attackRangeLevelText", "firerateLevelText", "specialLevelText", "normalUpgradeCostText" })
            Set(up, f, Obj(f, up.ShowUpgrades.transform, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());
        Fill(panel, true);
        up.ShowUpgrades.SetActive(false);
    }

    // The mining field: 40 blocks (4 rows of 10) that BlocksGenerator lays out when RuntimeGridEditor starts the grids.
    static void Mining(bool tutorial)
    {
        var bm = Obj("BlockManager", null, typeof(BlockManager)).GetComponent<BlockManager>();
        var gen = Obj("BlockGenerator", null, typeof(BlockGenerator)).GetComponent<BlockGenerator>();
        gen.blockPrefab = new[] { Prefabs.Block };
        Set(gen, "fracturatedBlocks", new[] { Prefabs.Debris });
        Set(gen, "blockHighlightDigColor", Color.yellow); Set(gen, "blockHoverColor", Color.white);
        // A sprung trap: its clip calls Trap.Explode, which hits the units around it; the looter trap opens a portal.
        var trap = Prefab("TrapObject", typeof(Trap));
        Anim(trap, ("Spring", 1, "Explode", 0.5f));
        var tr = trap.GetComponent<Trap>();
        tr.PoisonTime = 3; tr.ElectricTime = 2; tr.FireTime = 3; tr.ExplosionDamage = 20; tr.minusSpeed = 0.2f;
        gen.PoisonTrapObject = gen.SpikeTrapObject = gen.FireTrapObject = trap;
        gen.ExplosionTrap_VFX = gen.FireTrap_VFX = gen.SpikeTrap_VFX = gen.PoisonTrap_VFX = Prefab("TrapVFX");
        var portal = Prefab("LotterPortal", typeof(LotterPortal)).GetComponent<LotterPortal>();
        portal.Lotter = Prefabs.Enemy<looterEnemy>("Looter", 30, 2, 0).gameObject;
        // The loot it carries, shown on its children 1 gem, 2 gold and 3 tech (0 is its body).
        foreach (var n in new[] { "GemBroken", "GoldBroken", "TechBroken" }) Child(portal.Lotter, n).SetActive(false);
        portal.spawnPoint = Child(portal.gameObject, "SpawnPoint").transform;
        gen._portalTrapLotter = portal.gameObject;
        var field = Obj("MiningGrid", null, typeof(GridGenerator), typeof(BlocksGenerator));
        field.transform.position = new Vector3(-5, 0.5f, -14);
        var bg = field.GetComponent<BlocksGenerator>();
        Set(bg, "blockGenerator", gen);
        field.GetComponent<GridGenerator>()._blocksGenerator = bg;
        var blocks = new List<Block>();
        for (int i = 0; i < 40; i++)
        {
            var b = Object.Instantiate(Prefabs.Block, field.transform);
            b.name = "Block" + i;
            b.transform.position = field.transform.position + new Vector3(i % 10, 0, i / 10);
            blocks.Add(b.GetComponent<Block>());
        }
        bm.allGrids = new List<BlockManager.GridInformation> { new BlockManager.GridInformation { gridAllBlocks = blocks, gridGenerator = field.GetComponent<GridGenerator>() } };
        var editor = Obj("RuntimeGridEditor", null, typeof(RuntimeGridEditor)).GetComponent<RuntimeGridEditor>();
        editor.miningCenter = new Vector3(0, 0, -12); editor.miningSize = new Vector2(30, 16);
        editor.combatCenter = new Vector3(0, 0, 8); editor.combatSize = new Vector2(40, 30);
    }

    // Which towers each level unlocks, by build index as MultiLevelManager counts: Level_Test_01 (2) adds the sniper,
    // Level_Test_02 (4) the gamble tower; the other scenes none (the list runs one past the last level, as uiUnlockTower reads it).
    static towerUnlockObject UnlockConfig()
    {
        var c = Asset<towerUnlockObject>("TowerUnlocks");
        var towers = Prefabs.Towers;
        var none = new string[0];
        foreach (var names in new[] { none, none, new[] { "sniperTower" }, none, new[] { "gambleTower" }, none })
        {
            var lvl = new towerUnlock { name = "level" + (c.levelsUnlock.Count + 1) };
            foreach (var n in names)
            {
                var t = towers.Find(x => x.turretStats.turretName == n);
                lvl.towers.Add(new Tower { towerName = n, OnAvilable = Sprite(n), OnNotAvilable = Sprite(n + "Off"), towerBase = t });
            }
            c.levelsUnlock.Add(lvl);
        }
        return c;
    }

    // One power-up card of each kind the data asset switches on.
    static List<PowerUpData> PowerUps()
    {
        var list = new List<PowerUpData>();
        void Add(string name, PowerUpCategory cat, System.Action<PowerUpData> set)
        {
            var d = Asset<PowerUpData>(name);
            d.powerUpName = name; d.description = name; d.category = cat; d.mainIcon = Sprite(name); d.equippedIcon = Sprite(name);
            d.startWithCombat = cat == PowerUpCategory.Weapon; // a weapon card's effect and its timer start with combat
            set(d);
            list.Add(d);
        }
        Add("InstaKill", PowerUpCategory.Weapon, d => d.enableInstaKill = true);
        Add("DoubleDamage", PowerUpCategory.Weapon, d => d.enableDoubleDamage = true);
        Add("Stun", PowerUpCategory.Weapon, d => d.enableStun = true);
        Add("DiggerSpeed", PowerUpCategory.Worker, d => { d.enableDiggerSpeedBoost = true; d.workerSpeedBoostMultiplier = 1.5f; });
        Add("CollectorDiscount", PowerUpCategory.Worker, d => d.enableCollectorDiscount = true);
        // The cheats panel offers cards 0 to 15.
        Add("Slow", PowerUpCategory.Weapon, d => d.enableSlow = true);
        Add("DoubleAmmo", PowerUpCategory.Weapon, d => d.enableDoubleAmmo = true);
        Add("Penetrating", PowerUpCategory.Weapon, d => d.enablePenetrating = true);
        Add("DiggerDiscount", PowerUpCategory.Worker, d => d.enableDiggerDiscount = true);
        Add("DiggerDiggingSpeed", PowerUpCategory.Worker, d => { d.enableDiggerDiggingSpeedBoost = true; d.workerSpeedBoostMultiplier = 1.5f; });
        Add("CollectorSpeed", PowerUpCategory.Worker, d => { d.enableCollectorSpeedBoost = true; d.workerSpeedBoostMultiplier = 1.5f; });
        Add("CollectorDeposit", PowerUpCategory.Worker, d => d.enableCollectorDepositMultiplier = true);
        Add("InstaDig", PowerUpCategory.MainCharacter, d => d.enableMaincharacterInstaDig = true);
        Add("MiningTime", PowerUpCategory.MainCharacter, d => d.increaseMiningtime = true);
        Add("AK47", PowerUpCategory.Weapon, d => d.weaponIndex = 1);
        Add("RPG", PowerUpCategory.Weapon, d => d.weaponIndex = 3);
        return list;
    }
}
