// The project's prefabs and data assets as the host holds them: blank placeholder art, the plainest data from the code's
// own defaults. Each is made once per process and kept (prefabs live outside the scenes).
using System;
using System.Collections.Generic;
using Pathfinding;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static class Prefabs
{
    static readonly Dictionary<string, object> made = new Dictionary<string, object>();
    static T Once<T>(string key, Func<T> make) where T : class
    {
        if (made.TryGetValue(key, out var o) && (!(o is UnityEngine.Object uo) || uo != null)) return (T)o;
        var v = make();
        made[key] = v;
        return v;
    }
    static int L(string layer) { return Math.Max(0, LayerMask.NameToLayer(layer)); }
    static TextMeshProUGUI Text(GameObject root, string path, string name, string text = "")
    {
        var t = At(root, path, name, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }
    static Image Img(GameObject root, string path, string name) { return At(root, path, name, typeof(Image)).GetComponent<Image>(); }
    static Button Btn(GameObject go)
    {
        var img = go.GetComponent<Image>() ?? go.AddComponent<Image>();
        var b = go.GetComponent<Button>() ?? go.AddComponent<Button>();
        b.targetGraphic = img;
        return b;
    }

    // ---- sound: one blank clip per SoundKey ----
    public static AudioManager Audio => Once("audio", () =>
    {
        var p = Prefab("AudioManager", typeof(AudioManager));
        var am = p.GetComponent<AudioManager>();
        am.musicSource = Child(p, "Music", typeof(AudioSource)).GetComponent<AudioSource>();
        am.sfxSource = Child(p, "SFX", typeof(AudioSource)).GetComponent<AudioSource>();
        am.ambientSource = Child(p, "Ambient", typeof(AudioSource)).GetComponent<AudioSource>();
        am.audioMixer = new UnityEngine.Audio.AudioMixer { name = "Mixer" };
        var groups = new List<AudioManager.SoundGroup>();
        foreach (SoundKey k in Enum.GetValues(typeof(SoundKey)))
            groups.Add(new AudioManager.SoundGroup { name = k.ToString(), key = k, clips = new[] { Clip(k.ToString()) } });
        am.soundGroups = groups.ToArray();
        Fill(p, true);
        return am;
    });

    // ---- the options panel (pause menu + settings) the menu and the HUD place on their canvas ----
    public static RectTransform Settings => Once("settings", () =>
    {
        var p = UIPrefab("Settings", typeof(PauseMenuManager), typeof(SettingsManager));
        var pm = p.GetComponent<PauseMenuManager>();
        pm.pauseMenuUI = Child(p, "PauseMenu");
        pm.optionsMenuUI = Child(p, "OptionsMenu");
        Set(pm, "backGround", Child(p, "Background", typeof(Image)).GetComponent<Image>());
        foreach (var (n, a) in new (string, string)[] { ("Resume", "ResumeGame"), ("Options", "ShowOptions"), ("CloseOptions", "CloseOptions"), ("MainMenu", "LoadMainMenu") })
        {
            var m = typeof(PauseMenuManager).GetMethod(a);
            if (m != null) Btn(Child(pm.pauseMenuUI, n)).onClick.AddListener(() => m.Invoke(pm, null));
        }
        var sm = p.GetComponent<SettingsManager>();
        foreach (var f in new[] { "fullScreenDropdown", "resolutionDropdown", "graphicsDropdown", "shadowsDropdown", "languageDropdown" })
            Set(sm, f, Child(pm.optionsMenuUI, f, typeof(TMP_Dropdown)).GetComponent<TMP_Dropdown>());
        foreach (var f in new[] { "masterSlider", "musicSlider", "sfxSlider" })
        {
            var s = Child(pm.optionsMenuUI, f, typeof(Slider)).GetComponent<Slider>();
            s.maxValue = 1; s.value = 1;
            Set(sm, f, s);
        }
        Fill(p, true);
        return (RectTransform)p.transform;
    });

    // ---- the base, the player and the workers ----
    public static CollectorBase Base => Once("base", () =>
    {
        var p = Prefab("Base", typeof(BoxCollider), typeof(CollectorBase), typeof(PlayerPowerSclles));
        p.tag = "Base"; p.layer = L("Building");
        p.GetComponent<BoxCollider>().size = new Vector3(3, 2, 3);
        var cb = p.GetComponent<CollectorBase>();
        cb.workers = new List<CollectorBase.Worker>
        {
            new CollectorBase.Worker { type = CollectorBase.WorkerType.Digger, queueTime = 2, cost = 5, icon = Sprite("Digger"), prefab = new[] { Worker<Digger>("Digger") } },
            new CollectorBase.Worker { type = CollectorBase.WorkerType.Collector, queueTime = 2, cost = 5, icon = Sprite("Collector"), prefab = new[] { Worker<Collector>("Collector", 5) } },
            new CollectorBase.Worker { type = CollectorBase.WorkerType.Guard, queueTime = 3, cost = 10, icon = Sprite("Guard"), prefab = new[] { Worker<GuardUnit>("Guard") } },
            new CollectorBase.Worker { type = CollectorBase.WorkerType.Scout, queueTime = 2, cost = 8, icon = Sprite("Scout"), prefab = new[] { Worker<Scout>("Scout") } },
        };
        cb.pickupsPrefab = new List<Mineral>();
        foreach (Mineral.MineralType t in Enum.GetValues(typeof(Mineral.MineralType)))
        {
            var m = Prefab("Mineral_" + t, typeof(SphereCollider), typeof(Mineral));
            m.GetComponent<SphereCollider>().isTrigger = true;
            m.GetComponent<Mineral>().Type = t;
            Fill(m);
            cb.pickupsPrefab.Add(m.GetComponent<Mineral>());
        }
        Set(cb, "workerSpawnPoint", Child(p, "WorkerSpawn").transform);
        Fill(p);
        return cb;
    });

    // A worker: its unit class on a capsule with the path-following parts UnitBase requires; children 1..n are
    // the carried-mineral meshes a collector shows.
    static GameObject Worker<T>(string name, int children = 0) where T : Component
    {
        var p = Prefab(name, typeof(CapsuleCollider), typeof(Rigidbody), typeof(T));
        p.tag = "MainCharacter";
        p.GetComponent<Rigidbody>().isKinematic = true;
        Anim(p, ("Idle", 1, null, 0), ("Walk", 1, null, 0), ("Dig", 1, null, 0), ("Idle0", 1, null, 0), ("Idle1", 1, null, 0),
            ("Searching0", 2, "SearchDone", 1.9f), ("Searching1", 2, "SearchDone", 1.9f)).Bind("haveTarget", "Walk").Bind("Digging", "Dig");
        for (int i = 0; i < children; i++) Child(p, "Mesh" + i, typeof(MeshRenderer)).SetActive(i == 0);
        if (typeof(T) == typeof(Scout)) p.AddComponent<Scout_Scanner>();
        Fill(p);
        return p;
    }

    public static PlayerController Player => Once("player", () =>
    {
        var p = Prefab("Player", typeof(CharacterController), typeof(PlayerController), typeof(PlayerAnimationController),
            typeof(WeaponManager), typeof(coinEffects), typeof(PlayerPowerSclles));
        p.tag = "MainCharacter";
        Anim(p, ("Idle", 1, null, 0), ("Run", 1, null, 0), ("Mine", 1, null, 0));
        p.GetComponent<PlayerAnimationController>().animator = p.GetComponent<Animator>();
        var pc = p.GetComponent<PlayerController>();
        pc.groundLayer = LayerMask.GetMask("Ground");
        var wm = p.GetComponent<WeaponManager>();
        wm.shootPoint = Child(p, "ShootPoint").transform;
        var bullet = Projectile("PlayerBullet");
        wm.availableWeapons = new WeaponBase[]
        {
            Weapon<Pistol>(p, "Pistol", 10, 12, 0.4f, 1.5f, bullet),
            Weapon<AK47Weapon>(p, "AK47", 8, 30, 0.1f, 2f, bullet),
            Weapon<SniperWeapon>(p, "Sniper", 50, 5, 1.2f, 2.5f, bullet),
            Weapon<RPGWeapon>(p, "RPG", 40, 3, 1.5f, 3f, bullet),
        };
        Fill(p, true);
        return pc;
    });

    static WeaponBase Weapon<T>(GameObject player, string name, float damage, int ammo, float rate, float reload, GameObject bullet) where T : WeaponBase
    {
        var w = Child(player, name, typeof(T), typeof(AudioSource)).GetComponent<T>();
        w.weaponName = name; w.damage = damage; w.maxAmmo = ammo; w.fireRate = rate; w.reloadTime = reload;
        w.projectileSpeed = 20; w.missChance = 0;
        w.weaponIcon = Sprite(name); w.weaponAmmoIcon = Sprite(name + "Ammo");
        w.weaponFirePoint = Child(w.gameObject, "FirePoint").transform;
        foreach (var f in new[] { "projectilePrefab", "bulletPrefab", "ProjectilePrefab" })
            try { Set(w, f, bullet); } catch (MissingFieldException) { }
        return w;
    }

    // A moving projectile: a trigger sphere with a kinematic body.
    public static GameObject Projectile(string name, Type cls = null)
    {
        return Once("proj_" + name, () =>
        {
            var p = Prefab(name, typeof(SphereCollider), typeof(Rigidbody), cls ?? typeof(Projectile));
            p.tag = "TowerProjectile";
            p.GetComponent<SphereCollider>().isTrigger = true;
            p.GetComponent<SphereCollider>().radius = 0.2f;
            p.GetComponent<Rigidbody>().useGravity = false;
            Fill(p);
            return p;
        });
    }

    // ---- towers: the unlocked starters (TowerUnlockSystem), then the gamble and sniper towers ----
    public static List<TurretBase> Towers => Once("towers", () => new List<TurretBase>
    {
        Tower<JunkTower>("junkTower", 10, 0, 5, 1f, 5, 20),
        Tower<CanonTower>("canonTower", 20, 0, 6, 1.5f, 10, 10),
        Tower<ArcherTower>("guardDwarfTower", 15, 0, 7, 0.8f, 6, 20),
        Tower<sniperTower>("sniperTower", 30, 2, 12, 2.5f, 25, 5),
        Tower<GambleTower>("gambleTower", 20, 0, 4, 1f, 0, 1),
    });

    // A tower: stats asset, collider on the Building layer tagged Tower, muzzle, and an Animator whose Attack clip calls
    // onAttack (applyAnimation → TurretBase.DoAttack); the gamble tower's Win/Lose clips call Done.
    static TurretBase Tower<T>(string name, int gold, int tech, float range, float cooldown, int damage, int ammo) where T : TurretBase
    {
        var p = Prefab(name, typeof(BoxCollider), typeof(T), typeof(TurretUpgradeHandler), typeof(applyAnimation));
        p.tag = "Tower"; p.layer = L("Building");
        var s = Asset<TurretStats>(name);
        s.turretName = name; s.attackRange = range; s.attackCooldown = cooldown; s.rotationSpeed = 5; s.reloadTime = 2;
        s.maxAmmo = ammo; s.damage = damage; s.explosionRadius = 2; s.maxUpgradeLevel = 3; s.goldToNormalUpgrade = 10; s.techPartToSpecialUpgrade = 2;
        s.upgrades = new[] { new TurretStats.UpgradeLevel { damageIncrease = 2, rangeIncrease = 1, cooldownReduction = 0.1f },
            new TurretStats.UpgradeLevel { damageIncrease = 3, rangeIncrease = 1, cooldownReduction = 0.1f },
            new TurretStats.UpgradeLevel { damageIncrease = 4, rangeIncrease = 1, cooldownReduction = 0.1f } };
        var t = p.GetComponent<T>();
        t.turretStats = s; t.goldCost = gold; t.techCost = tech; t.TowerName = name; t.buildingTileSize = 0;
        t.muzzle = Child(p, "Muzzle").transform;
        t.muzzle.localPosition = new Vector3(0, 1, 0.5f);
        t.specialUpgradesApplied = new List<int>();
        Anim(p, ("Idle", 1, null, 0), ("Attack", 0.5f, "onAttack", 0.25f), ("Even", 1, null, 0), ("Odd", 1, null, 0),
            ("WinEven", 1, "Done", 0.9f), ("WinOdd", 1, "Done", 0.9f), ("LoseEven", 1, "Done", 0.9f), ("LoseOdd", 1, "Done", 0.9f))
            .Bind("IsShooting", "Attack");
        foreach (var f in new[] { "projectilePrefab", "ProjectilePrefab" })
            try { Set(t, f, Projectile("Bullet")); } catch (MissingFieldException) { }
        if (typeof(T) == typeof(JunkTower)) Set(t, "ammoUIPrefab", AmmoUI);
        Fill(p);
        return t;
    }

    static WorldToUI AmmoUI => Once("ammoui", () =>
    {
        var p = UIPrefab("AmmoUI", typeof(WorldToUI));
        Text(p, "0", "Ammo", "0");
        Fill(p);
        return p.GetComponent<WorldToUI>();
    });

    // ---- enemies: the plain goblins and two special ones the tutorial names ----
    public static EnemyBase Enemy<T>(string name, float health, float speed, float gold, float armor = 0) where T : EnemyBase
    {
        return Once("enemy_" + name, () =>
        {
            var p = Prefab(name, typeof(CapsuleCollider), typeof(Rigidbody), typeof(AIPath), typeof(AIDestinationSetter), typeof(Seeker),
                typeof(Outline), typeof(T));
            p.tag = "Enemy"; p.layer = L("Enemy");
            p.GetComponent<Rigidbody>().isKinematic = true;
            p.GetComponent<Outline>().enabled = false;
            Anim(p, ("Walk", 1, null, 0), ("Attack", 1, null, 0), ("Die", 1, null, 0));
            Child(p, "Body", typeof(MeshRenderer));
            var e = p.GetComponent<T>();
            e.maxHealth = health; e.speed = speed; e.goldToReward = gold; e.armor = armor; e.enemyName = typeof(T).Name;
            Fill(p);
            return (EnemyBase)e;
        });
    }

    public static WaveData[] Waves => Once("waves", () =>
    {
        EnemyBase goblin = Enemy<Goblin>("Goblin", 50, 2, 5), fast = Enemy<FastEnemy>("FastEnemy", 30, 3.5f, 5), angry = Enemy<AngryEnemy>("AngryEnemy", 80, 1.8f, 8, 10);
        var w = new List<WaveData>();
        var waves = new[]
        {
            new[] { new EnemySpawnData { enemyPrefab = goblin, count = 3, spawnDelay = 1, spawnInterval = 2, fixedPortalIndex = 0 } },
            new[] { new EnemySpawnData { enemyPrefab = goblin, count = 3, spawnDelay = 1, spawnInterval = 2, fixedPortalIndex = 0 },
                    new EnemySpawnData { enemyPrefab = fast, count = 2, spawnDelay = 1, spawnInterval = 2, fixedPortalIndex = 1 },
                    new EnemySpawnData { enemyPrefab = angry, count = 1, spawnDelay = 1, spawnInterval = 2, fixedPortalIndex = 0 } },
            new[] { new EnemySpawnData { enemyPrefab = fast, count = 4, spawnDelay = 0.8f, spawnInterval = 2, fixedPortalIndex = 1 },
                    new EnemySpawnData { enemyPrefab = angry, count = 3, spawnDelay = 1, spawnInterval = 2, fixedPortalIndex = 0 } },
        };
        for (int i = 0; i < waves.Length; i++) { var d = Asset<WaveData>("Wave" + (i + 1)); d.enemies = waves[i]; w.Add(d); }
        return w.ToArray();
    });

    // ---- mining: the block (children: 0 mesh, 1, 2..5 the Gold, Tech, Gem, Coal meshes, last the tree highlight) ----
    public static GameObject Block => Once("block", () =>
    {
        var p = Prefab("Block", typeof(BoxCollider), typeof(Block));
        p.layer = L("Block"); p.tag = "Obstacle";
        Child(p, "Mesh", typeof(MeshRenderer));
        Child(p, "Fog");
        foreach (var m in new[] { "Gold", "Tech", "Gem", "Coal" }) Child(p, m, typeof(MeshRenderer)).SetActive(false);
        Child(p, "TreeHighlight").SetActive(false);
        Anim(p, ("Idle", 1, null, 0), ("Hit", 0.3f, null, 0));
        Fill(p);
        return p;
    });

    public static BlockDemolition Debris => Once("debris", () =>
    {
        var p = Prefab("BlockDebris", typeof(BlockDemolition));
        Fill(p);
        return p.GetComponent<BlockDemolition>();
    });

    // ---- the HUD pieces UIManager puts into the canvas' slots, by the child paths it reads ----
    public static void Hud(UIManager ui)
    {
        var buttons = UIPrefab("TowerButtons");
        At(buttons, "0", "Container");
        Set(ui, "buttonsPrefab", (RectTransform)buttons.transform);

        var tb = UIPrefab("TowerButton", typeof(Image), typeof(Button), typeof(UIHoverAction), typeof(TowerButton));
        Btn(tb);
        Fill(tb, true);
        Set(ui, "buttonPrefab", tb.GetComponent<TowerButton>());

        var health = UIPrefab("HealthBar");
        Img(health, "0/0", "Fill").type = Image.Type.Filled;
        Set(ui, "healthBarPrefab", (RectTransform)health.transform);

        var minerals = UIPrefab("Minerals");
        Text(minerals, "0/0", "GoldText", "0"); Text(minerals, "1/0", "TechText", "0"); Text(minerals, "2/0", "GemText", "0");
        Set(ui, "mineralUIGroupPrefab", (RectTransform)minerals.transform);

        var phase = UIPrefab("PhaseTimer");
        Img(phase, "0", "Frame"); Img(phase, "2/1", "ColorA"); Img(phase, "2/2", "ColorB");
        Text(phase, "3/0", "PhaseTimerText"); At(phase, "3/1", "MiningIcon"); At(phase, "3/2", "CombatIcon"); At(phase, "3/3", "PreparingIcon");
        Text(phase, "4", "WaveCounter"); Img(phase, "5", "TimerIndicator"); Img(phase, "6", "TimerIndicatorArrow");
        Set(ui, "phaseTimerPrefab", (RectTransform)phase.transform);

        var start = UIPrefab("StartCombat");
        var sb = Btn(start);
        Text(start, "0", "StartCombatText1", "Start"); Text(start, "1", "StartCombatText2", "Combat");
        At(start, "2", "AutoStart", typeof(Toggle)).GetComponent<Toggle>().isOn = false;
        Img(start, "3", "StartCombatIndicator");
        ui.startCombatPrefab = sb;

        var wb = UIPrefab("WorkerButton", typeof(Image), typeof(Button), typeof(UIHoverAction), typeof(WorkerButton));
        var w = wb.GetComponent<WorkerButton>();
        w.mainButton = Btn(wb);
        w.workerQueueNumber = Text(wb, "0/4/0", "QueueNumber", "0");
        w.workerPrice = Text(wb, "0/0", "Price");
        w.workerIcon = Img(wb, "0/1", "Icon");
        w.queueProgress = Img(wb, "0/2", "QueueProgress");
        Set(w, "highlight", Img(wb, "0/3", "Highlight"));
        Fill(wb, true);
        Set(ui, "workerButtonPrefab", w);

        var combat = UIPrefab("CombatHolder");
        At(combat, "0", "WorkerButtons");
        Set(ui, "combatHolderPrefab", (RectTransform)combat.transform);
        Set(ui, "workerButtonsGridLayoutPrefab", (RectTransform)UIPrefab("WorkerGrid").transform);

        var arrow = UIPrefab("ArrowIndicator", typeof(Image), typeof(ArrowIndicator));
        Fill(arrow, true);
        Set(ui, "arrowIndicatorUIPrefab", arrow.GetComponent<ArrowIndicator>());

        Set(ui, "pauseAndGameOverPrefab", Settings);

        var over = UIPrefab("GameOver", typeof(GameOverManager));
        Fill(over, true);
        Set(ui, "gameOverPrefab", over.GetComponent<GameOverManager>());

        var powerUps = UIPrefab("PowerUps", typeof(PowerUpUI));
        powerUps.tag = "PowerUpsUIContainor";
        var pui = powerUps.GetComponent<PowerUpUI>();
        var panel = Child(powerUps, "Panel");
        Set(pui, "panel", panel);
        for (int i = 0; i < 3; i++)
        {
            var card = Child(panel, "Card" + i, typeof(Image), typeof(Button), typeof(PowerUpButton));
            Set(card.GetComponent<PowerUpButton>(), "button", Btn(card));
            pui.buttons.Add(card.GetComponent<PowerUpButton>());
        }
        Fill(powerUps, true);
        Set(ui, "powerUpsUIPrefab", (RectTransform)powerUps.transform);

        var units = UIPrefab("UnitsHud", typeof(UIUnitsHud));
        Fill(units, true);
        Set(ui, "unitsUIHudPrefab", (RectTransform)units.transform);

        var tip = UIPrefab("Tooltip", typeof(TooltipUI));
        Fill(tip, true);
        Set(ui, "toolTipPrefab", (RectTransform)tip.transform);
    }
}
