// The project's prefabs and data assets as the host holds them: blank placeholder art, the plainest data from the code's
// own defaults. Each is made once per process and kept (prefabs live outside the scenes).
using System;
using System.Collections.Generic;
using Pathfinding;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static partial class Prefabs
{
    /// <summary>
    /// Cache shared by every Once call in both halves of this class, keyed by a string each caller
    /// builds, so a key names one object for the rest of the process and two callers that build the
    /// same key get the same object.
    /// </summary>
    static readonly Dictionary<string, object> made = new Dictionary<string, object>();
    /// <summary>
    /// Returns the cached object for key, or runs make and stores its result. The store happens
    /// only after make returns, so nested Once calls inside make (Towers calling Projectile and
    /// Tower calling Once("upgradeps")) fill their own entries first. If make throws, nothing is
    /// stored and the next call tries again.
    /// </summary>
    static T Once<T>(string key, Func<T> make) where T : class
    {
        // A cached Unity object that has since been destroyed compares equal to null through
        // Unity's overloaded operator, so it is rebuilt here instead of being returned. Non-Unity
        // values such as the WaveData[] array are returned as they are.
        if (made.TryGetValue(key, out var o) && (!(o is UnityEngine.Object uo) || uo != null)) return (T)o;
        var v = make();
        made[key] = v;
        return v;
    }
    /// <summary>
    /// NameToLayer gives -1 for a layer name the project does not define, and Math.Max turns that
    /// into 0, the Default layer. Without the clamp, assigning the layer would throw.
    /// </summary>
    static int L(string layer) { return Math.Max(0, LayerMask.NameToLayer(layer)); }
    /// <summary>
    /// Takes the TextMeshProUGUI on the object At returns for this path and name, and sets its
    /// text, which is empty unless given. Callers use the returned component to fill fields such as
    /// WorkerButton.workerPrice.
    /// </summary>
    static TextMeshProUGUI Text(GameObject root, string path, string name, string text = "")
    {
        var t = At(root, path, name, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }
    static Image Img(GameObject root, string path, string name) { return At(root, path, name, typeof(Image)).GetComponent<Image>(); }
    /// <summary>
    /// Reuses an Image and Button already on go, as on prefabs built with typeof(Image) and
    /// typeof(Button), and adds them only when absent. Setting targetGraphic gives the button an
    /// image to tint on hover and press.
    /// </summary>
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
        // The manager and its three child AudioSources for music, effects and ambience are wired
        // directly to its fields.
        var p = Prefab("AudioManager", typeof(AudioManager));
        var am = p.GetComponent<AudioManager>();
        am.musicSource = Child(p, "Music", typeof(AudioSource)).GetComponent<AudioSource>();
        am.sfxSource = Child(p, "SFX", typeof(AudioSource)).GetComponent<AudioSource>();
        am.ambientSource = Child(p, "Ambient", typeof(AudioSource)).GetComponent<AudioSource>();
        // The mixer is created in code under the name Mixer rather than loaded.
        am.audioMixer = new UnityEngine.Audio.AudioMixer { name = "Mixer" };
        var groups = new List<AudioManager.SoundGroup>();
        // One SoundGroup per enum value, named after the key. Every key except Traps gets a single
        // clip of its own name. Traps gets four, so index 0 plays Poison, 1 Explosion, 2 Fire and
        // 3 Spike.
        foreach (SoundKey k in Enum.GetValues(typeof(SoundKey)))
            groups.Add(new AudioManager.SoundGroup { name = k.ToString(), key = k, clips = k == SoundKey.Traps // one per trap kind Trap plays by index
                ? new[] { Clip("Poison"), Clip("Explosion"), Clip("Fire"), Clip("Spike") } : new[] { Clip(k.ToString()) } });
        am.soundGroups = groups.ToArray();
        Fill(p, true);
        return am;
    });

    // ---- the options panel (pause menu + settings) the menu and the HUD place on their canvas ----
    public static RectTransform Settings => Once("settings", () =>
    {
        // Both managers sit on one root, so a single cached panel carries the pause menu and the
        // settings.
        var p = UIPrefab("Settings", typeof(PauseMenuManager), typeof(SettingsManager));
        var pm = p.GetComponent<PauseMenuManager>();
        pm.pauseMenuUI = Child(p, "PauseMenu");
        pm.optionsMenuUI = Child(p, "OptionsMenu");
        Set(pm, "backGround", Child(p, "Background", typeof(Image)).GetComponent<Image>());
        // Each pair is a child name under the pause menu and the PauseMenuManager method its
        // button calls. For example, the Options child gets the label "Options" on its text at
        // slot 0 and a persistent listener that calls ShowOptions.
        foreach (var (n, a) in new (string, string)[] { ("Resume", "ResumeGame"), ("Options", "ShowOptions"), ("CloseOptions", "CloseOptions"), ("MainMenu", "LoadMainMenu") })
        {
            var b = Child(pm.pauseMenuUI, n);
            Text(b, "0", "Text", n);
            Btn(b).onClick.AddPersistentListener(pm, a);
        }
        // Both panels start hidden, and the manager's methods show them.
        pm.pauseMenuUI.SetActive(false);
        pm.optionsMenuUI.SetActive(false);
        var sm = p.GetComponent<SettingsManager>();
        // The five dropdowns are placed under the options panel with each child named after the
        // SettingsManager field it fills.
        foreach (var f in new[] { "fullScreenDropdown", "resolutionDropdown", "graphicsDropdown", "shadowsDropdown", "languageDropdown" })
            Set(sm, f, Child(pm.optionsMenuUI, f, typeof(TMP_Dropdown)).GetComponent<TMP_Dropdown>());
        // Only the language, resolution and graphics dropdowns get a listener here; the
        // full-screen and shadows dropdowns get none in this code.
        sm.languageDropdown.onValueChanged.AddPersistentListener(sm, "UpdateLanguage");
        sm.resolutionDropdown.onValueChanged.AddPersistentListener(sm, "ApplyResolution");
        sm.graphicsDropdown.onValueChanged.AddPersistentListener(sm, "ApplySettings");
        // The sensitivity slider runs from the Slider default minimum of 0 up to 5000, and each
        // change calls mouseSensitivitySlider_.
        var sens = Child(pm.optionsMenuUI, "mouseSensitivity", typeof(Slider)).GetComponent<Slider>();
        sens.maxValue = 5000;
        sens.onValueChanged.AddPersistentListener(sm, "mouseSensitivitySlider_");
        // The volume sliders run from 0 to 1 and start at 1, which is full volume. They are handed
        // to SettingsManager by field name with no listener attached here.
        foreach (var f in new[] { "masterSlider", "musicSlider", "sfxSlider" })
        {
            var s = Child(pm.optionsMenuUI, f, typeof(Slider)).GetComponent<Slider>();
            s.maxValue = 1; s.value = 1;
            Set(sm, f, s);
        }
        Fill(p, true);
        // The cast needs UIPrefab to give the root a RectTransform; if it had a plain Transform,
        // this line would throw InvalidCastException.
        return (RectTransform)p.transform;
    });

    // ---- the base, the player and the workers ----
    public static CollectorBase Base => Once("base", () =>
    {
        // The base is tagged Base on the Building layer, with a 3×2×3 box collider.
        var p = Prefab("Base", typeof(BoxCollider), typeof(CollectorBase), typeof(PlayerPowerSclles));
        p.tag = "Base"; p.layer = L("Building");
        p.GetComponent<BoxCollider>().size = new Vector3(3, 2, 3);
        var cb = p.GetComponent<CollectorBase>();
        // Each entry gives a worker type, its queue time, its cost and its prefab. Only the
        // collector prefab is built with mesh children, five of them.
        cb.workers = new List<CollectorBase.Worker>
        {
            new CollectorBase.Worker { type = CollectorBase.WorkerType.Digger, queueTime = 2, cost = 5, icon = Sprite("Digger"), prefab = new[] { Worker<Digger>("Digger") } },
            new CollectorBase.Worker { type = CollectorBase.WorkerType.Collector, queueTime = 2, cost = 5, icon = Sprite("Collector"), prefab = new[] { Worker<Collector>("Collector", 5) } },
            new CollectorBase.Worker { type = CollectorBase.WorkerType.Guard, queueTime = 3, cost = 10, icon = Sprite("Guard"), prefab = new[] { Worker<GuardUnit>("Guard") } },
            new CollectorBase.Worker { type = CollectorBase.WorkerType.Scout, queueTime = 2, cost = 8, icon = Sprite("Scout"), prefab = new[] { Worker<Scout>("Scout") } },
        };
        // Fresh list, so its order is exactly the loop's order below.
        cb.pickupsPrefab = new List<Mineral>();
        // The slots Block reads: 0 Gold, 1 Tech, 2 Gem, 3 Coal; a gold piece is worth 5, the others 1.
        foreach (var t in new[] { Mineral.MineralType.Gold, Mineral.MineralType.Tech, Mineral.MineralType.Gem, Mineral.MineralType.Coal })
        {
            // Each mineral is a trigger sphere named after its type, for example Mineral_Gem.
            var m = Prefab("Mineral_" + t, typeof(SphereCollider), typeof(Mineral));
            m.GetComponent<SphereCollider>().isTrigger = true;
            m.GetComponent<Mineral>().Type = t;
            m.GetComponent<Mineral>().amount = t == Mineral.MineralType.Gold ? 5 : 1;
            Fill(m);
            cb.pickupsPrefab.Add(m.GetComponent<Mineral>());
        }
        // The worker spawn point is a plain child of the base, passed by field name.
        Set(cb, "workerSpawnPoint", Child(p, "WorkerSpawn").transform);
        Fill(p);
        return cb;
    });

    // A worker (untagged: MainCharacter is the player's tag): its unit class on a capsule with the path-following parts
    // UnitBase requires; children 1..n are the carried-mineral meshes a collector shows.
    static GameObject Worker<T>(string name, int children = 0) where T : Component
    {
        // The kinematic body lets the unit be moved by its path-following code without gravity or
        // collisions pushing it.
        var p = Prefab(name, typeof(CapsuleCollider), typeof(Rigidbody), typeof(T));
        p.GetComponent<Rigidbody>().isKinematic = true;
        // Each tuple is a clip name, its length in seconds, an optional animation-event method and
        // the event time. Only a Digger's Dig clip calls DigBlock, halfway through. Both Searching
        // clips run 2 s and call SearchDone at 1.9 s.
        Anim(p, ("Idle", 1, null, 0), ("Walk", 1, null, 0), ("Dig", 1, typeof(T) == typeof(Digger) ? "DigBlock" : null, 0.5f), ("Idle0", 1, null, 0), ("Idle1", 1, null, 0),
            ("Searching0", 2, "SearchDone", 1.9f), ("Searching1", 2, "SearchDone", 1.9f)).Bind("Digging", "Dig").Bind("haveTarget", "Walk"); // digging wins: a digger at its block has both
        // For a Collector, children is 5, giving Mesh0 to Mesh4 with only Mesh0 active at the
        // start.
        for (int i = 0; i < children; i++) Child(p, "Mesh" + i, typeof(MeshRenderer)).SetActive(i == 0);
        // Every worker type is checked here, and those that derive from UnitBase get a head
        // anchor, a stun effect prefab and outlining switched on.
        if (p.GetComponent<T>() is UnitBase u) { u.HeadPos = Child(p, "HeadPos"); u.HeadStunVFX = Prefab("StunVFX"); u.useOutline = true; }
        // Scout-only parts are added before the Digger and Guard branches; each branch matches a
        // single type.
        if (typeof(T) == typeof(Scout)) Scout(p);
        if (p.GetComponent<T>() is Digger d)
        {
            // The pickaxe head and the dig-dust particle system are private fields, so they are
            // set by name.
            Set(d, "pickaxeHead", Child(p, "PickaxeHead").transform);
            Set(d, "diggingPS", Prefab("DigDust", typeof(ParticleSystem)).GetComponent<ParticleSystem>());
            d.blockLayer = LayerMask.GetMask("Block");
            p.GetComponent<Animator>().runtimeAnimatorController.SpeedParameter("Dig", "diggingSpeed"); // Digger.Start sets it
        }
        // The guard runs Anim a second time with its own clips and bindings after the shared
        // worker clips.
        if (typeof(T) == typeof(GuardUnit)) Guard(p);
        // Each worker kind is tied to its power tree: diggers to 1, collectors to 2 and scouts to
        // 3. The method names are in the same order as that tree's PowerNames. Guards get no
        // powers.
        if (typeof(T) == typeof(Digger)) Powers(p.GetComponent<T>(), 1, "PowerMovmentSpeed", "PowerDiggingSpeed", "UpgrateHealth");
        if (typeof(T) == typeof(Collector)) Powers(p.GetComponent<T>(), 2, "PowerMovmentSpeed", "UpgrateCollectorCapacity", "UpgrateHealth");
        if (typeof(T) == typeof(Scout)) Powers(p.GetComponent<T>(), 3, "DoubleSpeed", "IncreaseTimeResounch", "IncreaseRevealDistance");
        Fill(p);
        return p;
    }

    // The scout: its scanner's ring material, and a child trigger sphere (RevealArea) that drops a gold or trap alert sign.
    static void Scout(GameObject p)
    {
        // The scanner's material is made from the shader found under the name ScanRing.
        p.AddComponent<Scout_Scanner>().screenMat = new Material(Shader.Find("ScanRing"));
        var area = Child(p, "RevealArea", typeof(SphereCollider), typeof(RevealArea)).GetComponent<RevealArea>();
        // Each pair is a RevealArea field and a sign word. goldAlert gets a GoldAlert prefab whose
        // sign reads "Gold?", and trapAlert gets a TrapAlert prefab whose sign reads "Trap?".
        foreach (var (f, n) in new[] { ("goldAlert", "Gold"), ("trapAlert", "Trap") })
        {
            var a = Prefab(n + "Alert");
            Child(a, "Sign", typeof(TextMeshPro)).GetComponent<TextMeshPro>().text = n + "?";
            Set(area, f, a);
        }
        // The scout keeps its own reveal area and masks its block checks to the Block layer.
        p.GetComponent<Scout>().myRecealArea = area;
        p.GetComponent<Scout>().blockLayer = LayerMask.GetMask("Block");
    }

    // The guard: a fire point, its bullet, and a Shoot clip whose event fires it (GuardUnit.SpawnProjectile).
    static void Guard(GameObject p)
    {
        // Shoot is a 0.5 s clip that calls SpawnProjectile at its midpoint. Each bool parameter
        // selects its clip.
        Anim(p, ("Idle", 1, null, 0), ("Walk", 1, null, 0), ("Shoot", 0.5f, "SpawnProjectile", 0.25f), ("Reload", 1, null, 0))
            .Bind("IsMoving", "Walk").Bind("IsShooting", "Shoot").Bind("IsReloading", "Reload");
        Set(p.GetComponent<GuardUnit>(), "firePoint", Child(p, "FirePoint").transform);
        // Projectile caches by name, so every guard shares one GuardBullet prefab.
        var bullet = Projectile("GuardBullet", typeof(Guard_bullet));
        // Set returns its target, which lets the two private fields, speed and damage, be chained.
        // Both are 10.
        Set(Set(bullet.GetComponent<Guard_bullet>(), "speed", 10f), "damage", 10f);
        Set(p.GetComponent<GuardUnit>(), "bulletPrefab", bullet);
    }

    // A trap on the enemies' way: a trigger the spikes hit in, its charge bar and ready sign (TrapCarUIFollower: 0/0 the
    // bar, 1 the ready image).
    public static GameObject SpikeTrap => Once("spiketrap", () =>
    {
        // The trap is a 3×1×3 trigger volume.
        var p = Prefab("SpikeTrap", typeof(BoxCollider), typeof(spikeTrap));
        p.GetComponent<BoxCollider>().isTrigger = true;
        p.GetComponent<BoxCollider>().size = new Vector3(3, 1, 3);
        // The trap raises its spikes through the up parameter, playing the 0.3 s Up clip.
        Anim(p, ("Down", 1, null, 0), ("Up", 0.3f, null, 0)).Bind("up", "Up");
        var ui = UIPrefab("TrapUI", typeof(TrapCarUIFollower));
        // A Filled image draws only its fillAmount share, so the bar can show a partial charge.
        Img(ui, "0/0", "ChargeBar").type = Image.Type.Filled;
        Img(ui, "0", "ChargeBack"); Img(ui, "1", "Ready");
        // The trap gets the UI prefab through its private trapUIPrefab field.
        Set(p.GetComponent<spikeTrap>(), "trapUIPrefab", ui.GetComponent<TrapCarUIFollower>());
        Fill(p);
        return p;
    });

    /// <summary>
    /// The player carries movement, animation, weapons, coin effects and its own PlayerPowerSclles
    /// for tree 0.
    /// </summary>
    public static PlayerController Player => Once("player", () =>
    {
        var p = Prefab("Player", typeof(CharacterController), typeof(PlayerController), typeof(PlayerAnimationController),
            typeof(WeaponManager), typeof(coinEffects), typeof(PlayerPowerSclles));
        // The coin prefab used by coinEffects carries a coin component.
        p.GetComponent<coinEffects>().coin = Prefab("Coin", typeof(coin));
        p.tag = "MainCharacter";
        // The Mine state is chosen when the integer Phase parameter equals
        // PhaseManager.Phase.Mining. Its speed follows the miningSpeed float, which starts at 1,
        // its normal rate.
        Anim(p, ("Idle", 1, null, 0), ("Run", 1, null, 0), ("Mine", 1, null, 0))
            .Bind("Phase", (int)PhaseManager.Phase.Mining, "Mine").SpeedParameter("Mine", "miningSpeed").Float("miningSpeed", 1); // PlayerAnimationController.SetPhase; DiggingSpeedPower
        // The animation controller is given the Animator that Anim placed on the same object.
        p.GetComponent<PlayerAnimationController>().animator = p.GetComponent<Animator>();
        var pc = p.GetComponent<PlayerController>();
        // Ground checks are masked to the Ground layer.
        pc.groundLayer = LayerMask.GetMask("Ground");
        var wm = p.GetComponent<WeaponManager>();
        wm.shootPoint = Child(p, "ShootPoint").transform;
        // The three firearms share this one PlayerBullet prefab; only the RPG gets its own Rocket
        // projectile.
        var bullet = Projectile("PlayerBullet");
        // The arguments are damage, magazine size, seconds between shots and reload seconds. For
        // example, the AK47 deals 8 per shot, holds 30 rounds, fires every 0.1 s and reloads in 2
        // s.
        wm.availableWeapons = new WeaponBase[]
        {
            Weapon<Pistol>(p, "Pistol", 10, 12, 0.4f, 1.5f, bullet),
            Weapon<AK47Weapon>(p, "AK47", 8, 30, 0.1f, 2f, bullet),
            Weapon<SniperWeapon>(p, "Sniper", 50, 5, 1.2f, 2.5f, bullet),
            Weapon<RPGWeapon>(p, "RPG", 40, 3, 1.5f, 3f, Projectile("Rocket", typeof(RPGProjecctile))),
        };
        // Tree 0 belongs to the player, so its three powers call these three PlayerController
        // methods.
        Powers(pc, 0, "SpeedPower", "DiggingSpeedPower", "AmmoWeaponPower");
        Fill(p, true);
        return pc;
    });

    // ---- the power tree's powers (tree 0 the player's, 1 the diggers', 2 the collectors', 3 the scouts'), bought with gems in scene 3; a holder's
    // PlayerPowerSclles lists its tree's powers in order, each calling its method on the holder when unlocked ----
    public static readonly string[][] PowerNames = { new[] { "Speed", "MiningSpeed", "Ammo" }, new[] { "WorkerSpeed", "DigSpeed", "WorkerHealth" },
        new[] { "CollectorSpeed", "CollectorCapacity", "CollectorHealth" }, new[] { "ScoutSpeed", "ScoutSearchTime", "ScoutRevealDistance" } };
    /// <summary>
    /// Keyed by tree and index, so tree 2 index 1 is cached as "power21" and named
    /// CollectorCapacity. GumToPay doubles the one-based index: 2, 4 and 6 for the three powers of
    /// a tree. A tree above 3 or an index above 2 throws IndexOutOfRangeException.
    /// </summary>
    public static powers Power(int tree, int i) => Once("power" + tree + i, () =>
    {
        // The asset takes its name from PowerNames, and nameID, Description and the icon sprites
        // below are all derived from that name.
        var p = Asset<powers>(PowerNames[tree][i]);
        p.nameID = p.name; p.Description = p.name; p.GumToPay = 2 * (i + 1); p.index = i; p.TreeIndex = tree; p.PowerValue = 20;
        p.Icon = Sprite(p.name); p.IconWhenUnlock = Sprite(p.name + "On"); p.LineWhenUnlock = Sprite("LineOn");
        return p;
    });

    /// <summary>
    /// Uses the holder's existing PlayerPowerSclles, as on the Base and Player prefabs, or adds
    /// one. Each call appends to PlayerPower, so calling it twice for one holder would list the
    /// tree twice. More than three methods would overrun PowerNames and Power.
    /// </summary>
    static void Powers(Component holder, int tree, params string[] methods)
    {
        var ps = holder.GetComponent<PlayerPowerSclles>() ?? holder.gameObject.AddComponent<PlayerPowerSclles>();
        for (int i = 0; i < methods.Length; i++)
        {
            // Each entry links the cached power asset with its name, tree and position, so entry i
            // matches power i of that tree.
            var s = new Scalls { power = Power(tree, i), NameId = PowerNames[tree][i], TreeIndex = tree, Index = i, OnAction = new UnityEngine.Events.UnityEvent() };
            // The listener calls the holder's method by name, with i passed as the extra argument.
            s.OnAction.AddPersistentListener(holder, methods[i], i);
            ps.PlayerPower.Add(s);
        }
    }

    static WeaponBase Weapon<T>(GameObject player, string name, float damage, int ammo, float rate, float reload, GameObject bullet) where T : WeaponBase
    {
        // Each weapon is a child named after itself with its own AudioSource, so the weapons do
        // not share one source.
        var w = Child(player, name, typeof(T), typeof(AudioSource)).GetComponent<T>();
        w.weaponName = name; w.damage = damage; w.maxAmmo = ammo; w.fireRate = rate; w.reloadTime = reload;
        // All weapons share a projectile speed of 20 and a miss chance of 0.
        w.projectileSpeed = 20; w.missChance = 0;
        w.weaponIcon = Sprite(name); w.weaponAmmoIcon = Sprite(name + "Ammo");
        // Each weapon has its own fire point child, separate from the WeaponManager's shootPoint.
        w.weaponFirePoint = Child(w.gameObject, "FirePoint").transform;
        // The bullet prefab goes into the private shootEffect field.
        Set(w, "shootEffect", bullet);
        return w;
    }

    // A moving projectile: a trigger sphere with a kinematic body.
    public static GameObject Projectile(string name, Type cls = null)
    {
        // Cached by name alone, so cls matters only on the first call for a name. A later call for
        // the same name with another class still returns the first prefab.
        return Once("proj_" + name, () =>
        {
            // With no class given, the plain Projectile component is used.
            var p = Prefab(name, typeof(SphereCollider), typeof(Rigidbody), cls ?? typeof(Projectile));
            // Every projectile gets the TowerProjectile tag, the player's and the guards'
            // included.
            p.tag = "TowerProjectile";
            p.GetComponent<SphereCollider>().isTrigger = true;
            p.GetComponent<SphereCollider>().radius = 0.2f;
            // Gravity is off so a projectile keeps the path its script gives it.
            p.GetComponent<Rigidbody>().useGravity = false;
            Fill(p);
            // A BombProjectile keeps a reference to its own body and is the only projectile with
            // gravity turned back on. This happens after Fill.
            if (p.GetComponent<BombProjectile>() is BombProjectile b) { b.rb = p.GetComponent<Rigidbody>(); b.rb.useGravity = true; } // lobbed
            return p;
        });
    }

    // ---- towers: the unlocked starters (TowerUnlockSystem), then the gamble and sniper towers, then the other kinds ----
    public static List<TurretBase> Towers => Once("towers", () => MoreTowers(new List<TurretBase>
    {
        Tower<JunkTower>("junkTower", 10, 0, 5, 1f, 5, 20),
        Tower<CanonTower>("canonTower", 20, 0, 6, 1.5f, 10, 10, CanonParts),
        Tower<ArcherTower>("guardDwarfTower", 15, 0, 7, 0.8f, 6, 20),
        Tower<sniperTower>("sniperTower", 30, 2, 12, 2.5f, 25, 5, SniperParts),
        Tower<GambleTower>("gambleTower", 20, 0, 4, 1f, 0, 1),
    }));

    // A tower: stats asset, collider on the Building layer tagged Tower, muzzle, and an Animator whose Attack clip calls
    // onAttack (applyAnimation → TurretBase.DoAttack); the gamble tower's Even/Odd bet runs 10 s to Done, whose Win clips pay
    // out (GiveGold, GiveTechParts) and, as the Lose clips, end it (FinishAnim). parts adds what a kind's own code reads.
    static TurretBase Tower<T>(string name, int gold, int tech, float range, float cooldown, int damage, int ammo, Action<GameObject, T> parts = null) where T : TurretBase
    {
        // Every tower kind gets the same base parts: a box collider, its turret class, the upgrade
        // handler and the animation relay.
        var p = Prefab(name, typeof(BoxCollider), typeof(T), typeof(TurretUpgradeHandler), typeof(applyAnimation));
        p.tag = "Tower"; p.layer = L("Building");
        // One stats asset per tower name. Only range, cooldown, damage and ammo differ between
        // kinds; the remaining stats are the same for all.
        var s = Asset<TurretStats>(name);
        s.turretName = name; s.attackRange = range; s.attackCooldown = cooldown; s.rotationSpeed = 5; s.reloadTime = 2;
        s.maxAmmo = ammo; s.damage = damage; s.explosionRadius = 2.5f; s.arcHeight = 4; s.ProjectileForce = 4; s.maxUpgradeLevel = 3; s.goldToNormalUpgrade = 10; s.techPartToSpecialUpgrade = 2;
        s.SpecialUpgradesFX = new GameObject[0]; s.NormalUpgradesFX = new GameObject[0];
        // Three levels, one per maxUpgradeLevel. Together their fields add 9 damage and 3 range
        // and take 0.3 s off the cooldown.
        s.upgrades = new[] { new TurretStats.UpgradeLevel { damageIncrease = 2, rangeIncrease = 1, cooldownReduction = 0.1f },
            new TurretStats.UpgradeLevel { damageIncrease = 3, rangeIncrease = 1, cooldownReduction = 0.1f },
            new TurretStats.UpgradeLevel { damageIncrease = 4, rangeIncrease = 1, cooldownReduction = 0.1f } };
        var t = p.GetComponent<T>();
        // TowerName is the same string as the prefab and stats names. All kinds get a
        // buildingTileSize of 0.
        t.turretStats = s; t.goldCost = gold; t.techCost = tech; t.TowerName = name; t.buildingTileSize = 0;
        t.muzzle = Child(p, "Muzzle").transform;
        // The muzzle sits 1 unit up and 0.5 forward from the tower's origin.
        t.muzzle.localPosition = new Vector3(0, 1, 0.5f);
        t.specialUpgradesApplied = new List<int>();
        // The gamble tower's Even, Odd and Lose clips are added to every tower kind. Only the
        // Attack clip is bound here, to IsShooting.
        var ctrl = Anim(p, ("Idle", 1, null, 0), ("Attack", 0.5f, "onAttack", 0.25f), ("Even", 10, "Done", 9.9f), ("Odd", 10, "Done", 9.9f),
            ("LoseEven", 1, "FinishAnim", 0.9f), ("LoseOdd", 1, "FinishAnim", 0.9f))
            .Bind("IsShooting", "Attack");
        // The Win clips are built by hand because they carry two events: the payout at 0.5 s and
        // FinishAnim at 0.9 s.
        ctrl.AddClip(AnimationClip.Create("WinEven", 1, false, AnimationClip.Event("GiveGold", 0.5f), AnimationClip.Event("FinishAnim", 0.9f)));
        ctrl.AddClip(AnimationClip.Create("WinOdd", 1, false, AnimationClip.Event("GiveTechParts", 0.5f), AnimationClip.Event("FinishAnim", 0.9f)));
        // Only the canon tower places its attack as Deployable; every other kind is SingleTarget.
        s.attackType = typeof(T) == typeof(CanonTower) ? AttackType.Deployable : AttackType.SingleTarget;
        // Each tower kind names its projectile field in one of two spellings. Set throws
        // MissingFieldException for the one that is absent, and that exception is swallowed.
        // Canons get the lobbed Bomb and the rest share Bullet.
        foreach (var f in new[] { "projectilePrefab", "ProjectilePrefab" })
            try { Set(t, f, typeof(T) == typeof(CanonTower) ? Projectile("Bomb", typeof(BombProjectile)) : Projectile("Bullet")); } catch (MissingFieldException) { }
        // Only the junk tower gets the shared ammo display and a broken-state particle child.
        if (typeof(T) == typeof(JunkTower)) { Set(t, "ammoUIPrefab", AmmoUI); Set(t, "brokenPS", Child(p, "BrokenPS", typeof(ParticleSystem)).GetComponent<ParticleSystem>()); }
        // One upgrade particle prefab, cached under its own key, is shared by all towers.
        Set(t, "particlePrefab", Once("upgradeps", () => Prefab("UpgradeParticles", typeof(ParticleSystem)).GetComponent<ParticleSystem>()));
        // A kind's extra parts run after the shared setup, so they can also overwrite what was set
        // above.
        parts?.Invoke(p, t);
        p.GetComponent<Outline>().enabled = false; // lit by the hover manager
        Fill(p);
        return t;
    }

    /// <summary>
    /// The ammo display is a world-anchored UI whose text at slot 0 starts at "0".
    /// </summary>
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
        // Cached by name, so the first call's stats stick for good. Level2Waves asks for
        // AngryEnemy with the same numbers as Waves and so gets the same prefab back.
        return Once("enemy_" + name, () =>
        {
            // Every enemy gets a collider, a kinematic body and the Pathfinding parts: AIPath for
            // movement, AIDestinationSetter for the target and Seeker for path requests.
            var p = Prefab(name, typeof(BoxCollider), typeof(Rigidbody), typeof(AIPath), typeof(AIDestinationSetter), typeof(Seeker),
                typeof(Outline), typeof(T));
            p.tag = "Enemy"; p.layer = L("Enemy");
            p.GetComponent<Rigidbody>().isKinematic = true;
            // The outline starts off.
            p.GetComponent<Outline>().enabled = false;
            // AngryActvited calls ConvertGoblinToCrazy at 0.9 s of its 1 s clip.
            Anim(p, ("Walk", 1, null, 0), ("Attack", 1, null, 0), ("Die", 1, null, 0), ("AngryActvited", 1, "ConvertGoblinToCrazy", 0.9f));
            Child(p, "Body", typeof(MeshRenderer));
            var e = p.GetComponent<T>();
            // An angry enemy moves at 1.5 times its speed once turned crazy.
            if (e is AngryEnemy angry) angry.crazySpeedFactor = 1.5f;
            // enemyName comes from the class name, not the name argument.
            e.maxHealth = health; e.speed = speed; e.goldToReward = gold; e.armor = armor; e.enemyName = typeof(T).Name;
            // A kind whose body neither its own Die nor EnemyBase.Die (Goblin, FlagEnemy) destroys is removed by its
            // RagdollActivator (on its own body); the stack destroys itself as its last goblin falls.
            if (!(e is Goblin || e is FlagEnemy || e is StackedEnemy) && typeof(T).GetMethod("Die").DeclaringType == typeof(EnemyBase))
                Set(Set(p.AddComponent<RagdollActivator>(), "mainCollider", p.GetComponent<BoxCollider>()), "mainRigidbody", p.GetComponent<Rigidbody>());
            // Fill runs only after the ragdoll decision, so a RagdollActivator added above is
            // included.
            Fill(p);
            return (EnemyBase)e;
        });
    }

    public static WaveData[] Waves => Once("waves", () =>
    {
        // Fast goblins trade nothing for speed: same 30 health and 5 gold as goblins, 3.5 speed
        // instead of 2. Angry goblins have 80 health and 10 armour but move at 1.8.
        EnemyBase goblin = Enemy<Goblin>("Goblin", 30, 2, 5), fast = Enemy<FastEnemy>("FastEnemy", 30, 3.5f, 5), angry = Enemy<AngryEnemy>("AngryEnemy", 80, 1.8f, 8, 10);
        var w = new List<WaveData>();
        // Three waves with 3, 6 and 7 enemies. Fast goblins always use portal 1, the others portal
        // 0.
        var waves = new[]
        {
            new[] { new EnemySpawnData { enemyPrefab = goblin, count = 3, spawnDelay = 1, spawnInterval = 2, fixedPortalIndex = 0 } },
            new[] { new EnemySpawnData { enemyPrefab = goblin, count = 3, spawnDelay = 1, spawnInterval = 2, fixedPortalIndex = 0 },
                    new EnemySpawnData { enemyPrefab = fast, count = 2, spawnDelay = 1, spawnInterval = 2, fixedPortalIndex = 1 },
                    new EnemySpawnData { enemyPrefab = angry, count = 1, spawnDelay = 1, spawnInterval = 2, fixedPortalIndex = 0 } },
            new[] { new EnemySpawnData { enemyPrefab = fast, count = 4, spawnDelay = 0.8f, spawnInterval = 2, fixedPortalIndex = 1 },
                    new EnemySpawnData { enemyPrefab = angry, count = 3, spawnDelay = 1, spawnInterval = 2, fixedPortalIndex = 0 } },
        };
        // The assets are named Wave1 to Wave3, in the array's order.
        for (int i = 0; i < waves.Length; i++) { var d = Asset<WaveData>("Wave" + (i + 1)); d.enemies = waves[i]; w.Add(d); }
        return w.ToArray();
    });

    // The next level's waves open with a BlacksmithGoblin and two armoured AngryEnemies close behind, whose armour it repairs;
    // the other two bring the other kinds (EnemyPrefabs).
    public static WaveData[] Level2Waves => Once("level2waves", () =>
    {
        // The blacksmith has 40 health, speed 2, a 10-gold reward and 10 armour. goblinLayer
        // limits its search to the Enemy layer, where every enemy prefab is placed.
        var blacksmith = Enemy<BlacksmithGoblin>("BlacksmithGoblin", 40, 2, 10, 10);
        ((BlacksmithGoblin)blacksmith).goblinLayer = LayerMask.GetMask("Enemy");
        var first = Asset<WaveData>("Level2Wave1");
        // Spawn interval 0 suits its single blacksmith. The two angry goblins follow 0.5 s in, one
        // second apart.
        first.enemies = new[] { new EnemySpawnData { enemyPrefab = blacksmith, count = 1, spawnDelay = 1, spawnInterval = 0, fixedPortalIndex = 0 },
                                new EnemySpawnData { enemyPrefab = Enemy<AngryEnemy>("AngryEnemy", 80, 1.8f, 8, 10), count = 2, spawnDelay = 0.5f, spawnInterval = 1, fixedPortalIndex = 0 } };
        // Level two has three waves: this opening wave, then the first two of KindWaves.
        return new[] { first, KindWaves[0], KindWaves[1] };
    });

    // The icons and names of the enemy kinds, in EnemyTypeIndexMap's order.
    public static void EnemyDatabases(WaveManager wave)
    {
        // New, empty lists replace whatever the assets held, so the loop below defines the whole
        // contents.
        wave.iconsDatabase = Asset<EnemyIconsDatabase>("EnemyIcons"); wave.iconsDatabase.icons = new List<Sprite>();
        wave.enemyNamesLoc = Asset<EnemyLocsDatabase>("EnemyLocs"); wave.enemyNamesLoc.locs = new List<string>();
        // Sorted by the map's value, so an icon and a name share a list position. That position
        // equals the value only when the values run 0, 1, 2 and so on without gaps. The map's key
        // names both the sprite and the name entry.
        foreach (var kv in System.Linq.Enumerable.OrderBy(EnemyTypeIndexMap.Map, kv => kv.Value)) { wave.iconsDatabase.icons.Add(Sprite(kv.Key)); wave.enemyNamesLoc.locs.Add(kv.Key); }
    }

    // A portal's incoming-wave icon: 0 the panel shown while preparing (0 the entry list, 1 details, 2 arrow), 1 highlight.
    public static WaveIconFollower WaveIcon => Once("waveicon", () =>
    {
        // The icon's own RectTransform is what WaveIconFollower moves.
        var p = UIPrefab("WaveIcon", typeof(Image), typeof(WaveIconFollower));
        var f = p.GetComponent<WaveIconFollower>();
        f.iconRect = (RectTransform)p.transform;
        var incoming = At(p, "0", "Incoming");
        Set(f, "enemyEntryContainor", (RectTransform)At(p, "0/0", "Entries").transform);
        // Details and the arrow start hidden, and the follower turns them on.
        f.detailsPanel = At(p, "0/1", "Details"); f.detailsPanel.SetActive(false);
        f.arrow = At(p, "0/2", "Arrow", typeof(Image)); f.arrow.SetActive(false);
        Set(f, "highlighter", Img(p, "1", "Highlight"));
        // Each enemy line in the list is a separate prefab, holding an icon at slot 0 and a name
        // at slot 1.
        var entry = UIPrefab("EnemyInfoEntry", typeof(EnemyInfoEntry));
        Set(entry.GetComponent<EnemyInfoEntry>(), "enemyIcon", Img(entry, "0", "Icon"));
        Set(entry.GetComponent<EnemyInfoEntry>(), "enemyName", Text(entry, "1", "Name"));
        Set(f, "enemyInfoEntry", entry.GetComponent<EnemyInfoEntry>());
        // The Incoming panel is hidden only after its children are placed.
        incoming.SetActive(false);
        Fill(p);
        return f;
    });

    // ---- mining: the block (children: 0 mesh, 1, 2..5 the Gold, Tech, Gem, Coal meshes, last the tree highlight) ----
    public static GameObject Block => Once("block", () =>
    {
        // Blocks sit on the Block layer, which the digger's and scout's blockLayer masks select,
        // and are tagged Obstacle.
        var p = Prefab("Block", typeof(BoxCollider), typeof(Block));
        p.layer = L("Block"); p.tag = "Obstacle";
        Child(p, "Mesh", typeof(MeshRenderer));
        // Fog takes child slot 1, between the mesh and the four mineral meshes.
        Child(p, "Fog");
        // All four mineral meshes start hidden.
        foreach (var m in new[] { "Gold", "Tech", "Gem", "Coal" }) Child(p, m, typeof(MeshRenderer)).SetActive(false);
        Child(p, "TreeHighlight").SetActive(false);
        Anim(p, ("Idle", 1, null, 0), ("Hit", 0.3f, null, 0));
        Fill(p);
        return p;
    });

    /// <summary>
    /// The debris prefab carries only BlockDemolition and is cached like the others.
    /// </summary>
    public static BlockDemolition Debris => Once("debris", () =>
    {
        var p = Prefab("BlockDebris", typeof(BlockDemolition));
        Fill(p);
        return p.GetComponent<BlockDemolition>();
    });

    // ---- the HUD pieces UIManager puts into the canvas' slots, by the child paths it reads ----
    public static void Hud(UIManager ui)
    {
        // UIManager looks up the container at slot 0 of the buttons root.
        var buttons = UIPrefab("TowerButtons");
        At(buttons, "0", "Container");
        Set(ui, "buttonsPrefab", (RectTransform)buttons.transform);

        var tb = UIPrefab("TowerButton", typeof(Image), typeof(Button), typeof(UIHoverAction), typeof(TowerButton));
        // Btn reuses the Image and Button the prefab was built with.
        Btn(tb);
        Fill(tb, true);
        Set(ui, "buttonPrefab", tb.GetComponent<TowerButton>());

        var health = UIPrefab("HealthBar");
        // The health fill is a Filled image, so its fillAmount sets the bar's length.
        Img(health, "0/0", "Fill").type = Image.Type.Filled;
        Set(ui, "healthBarPrefab", (RectTransform)health.transform);

        var minerals = UIPrefab("Minerals");
        // Gold, tech and gem each have a counter at slot 0 of groups 0, 1 and 2; no coal counter
        // is made.
        Text(minerals, "0/0", "GoldText", "0"); Text(minerals, "1/0", "TechText", "0"); Text(minerals, "2/0", "GemText", "0");
        Set(ui, "mineralUIGroupPrefab", (RectTransform)minerals.transform);

        var phase = UIPrefab("PhaseTimer");
        Img(phase, "0", "Frame"); Img(phase, "2/1", "ColorA"); Img(phase, "2/2", "ColorB");
        // Slot 3 holds the timer text and one icon for each phase: mining, combat and preparing.
        Text(phase, "3/0", "PhaseTimerText"); At(phase, "3/1", "MiningIcon"); At(phase, "3/2", "CombatIcon"); At(phase, "3/3", "PreparingIcon");
        Text(phase, "4", "WaveCounter"); Img(phase, "5", "TimerIndicator"); Img(phase, "6", "TimerIndicatorArrow");
        Set(ui, "phaseTimerPrefab", (RectTransform)phase.transform);

        var start = UIPrefab("StartCombat");
        var sb = Btn(start);
        Text(start, "0", "StartCombatText1", "Start"); Text(start, "1", "StartCombatText2", "Combat");
        // Auto-start begins unchecked.
        At(start, "2", "AutoStart", typeof(Toggle)).GetComponent<Toggle>().isOn = false;
        Img(start, "3", "StartCombatIndicator");
        // Unlike the other pieces, the start button is a public field and is set directly.
        ui.startCombatPrefab = sb;

        var wb = UIPrefab("WorkerButton", typeof(Image), typeof(Button), typeof(UIHoverAction), typeof(WorkerButton));
        var w = wb.GetComponent<WorkerButton>();
        w.mainButton = Btn(wb);
        // The queue counter sits one level deeper, at slot 0/4/0, and starts at 0.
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
        // The worker grid is an empty UI prefab; nothing is placed in it here.
        Set(ui, "workerButtonsGridLayoutPrefab", (RectTransform)UIPrefab("WorkerGrid").transform);

        var arrow = UIPrefab("ArrowIndicator", typeof(Image), typeof(ArrowIndicator));
        Fill(arrow, true);
        Set(ui, "arrowIndicatorUIPrefab", arrow.GetComponent<ArrowIndicator>());

        // The same cached Settings panel the menu uses also serves as the pause and game-over
        // panel.
        Set(ui, "pauseAndGameOverPrefab", Settings);

        // The end screen: a win and a lose panel with a title, their buttons, and the unlocked-tower cards (0 icon, 1 name).
        var over = UIPrefab("GameOver", typeof(GameOverManager), typeof(uiUnlockTower));
        var go = over.GetComponent<GameOverManager>();
        // Each tuple is a GameOverManager field, a child name and the title text; for example,
        // winPanel gets a WinPanel child titled "GamePlay/victory".
        foreach (var (f, n, t) in new[] { ("winPanel", "WinPanel", "GamePlay/victory"), ("losePanel", "LosePanel", "GamePlay/defeat") })
        {
            var end = Child(over, n);
            Text(end, "0", "Title", t);
            Set(go, f, end);
        }
        // Get reads back the panel just set, so the next-level button lands on the win panel and
        // retry on the lose panel. The main-menu button sits on the root.
        Set(go, "nextLevelButton", Common.Button(Get(go, "winPanel") as GameObject, "NextLevel", "GamePlay/nextLevel"));
        Set(go, "retryButton", Common.Button(Get(go, "losePanel") as GameObject, "Retry", "GamePlay/retry"));
        Set(go, "mainMenuButton", Common.Button(over, "BackToMenu", "GamePlay/mainMenu"));
        var unlockCard = UIPrefab("UnlockCard");
        Img(unlockCard, "0", "Icon"); Text(unlockCard, "1", "Name");
        Set(over.GetComponent<uiUnlockTower>(), "towerUi", unlockCard);
        // The unlocked-tower cards have two parents: this level's unlocks and the next level's.
        Set(over.GetComponent<uiUnlockTower>(), "unlockedPerint", Child(over, "UnlockedTowers").transform);
        Set(over.GetComponent<uiUnlockTower>(), "NextLevelUnlockedPerint", Child(over, "NextLevelTowers").transform);
        Set(go, "unlockTowerUI", over.GetComponent<uiUnlockTower>());
        Fill(over, true);
        Set(ui, "gameOverPrefab", over.GetComponent<GameOverManager>());

        var powerUps = UIPrefab("PowerUps", typeof(PowerUpUI));
        // The power-up container carries the PowerUpsUIContainor tag.
        powerUps.tag = "PowerUpsUIContainor";
        var pui = powerUps.GetComponent<PowerUpUI>();
        var panel = Child(powerUps, "Panel");
        Set(pui, "panel", panel);
        // Three cards, each a button whose PowerUpButton is added to PowerUpUI's list in order,
        // Card0 first.
        for (int i = 0; i < 3; i++)
        {
            var card = Child(panel, "Card" + i, typeof(Image), typeof(Button), typeof(PowerUpButton));
            Set(card.GetComponent<PowerUpButton>(), "button", Btn(card));
            pui.buttons.Add(card.GetComponent<PowerUpButton>());
        }
        Fill(powerUps, true);
        Set(ui, "powerUpsUIPrefab", (RectTransform)powerUps.transform);

        // The units HUD and the tooltip are bare prefabs with only their component.
        var units = UIPrefab("UnitsHud", typeof(UIUnitsHud));
        Fill(units, true);
        Set(ui, "unitsUIHudPrefab", (RectTransform)units.transform);

        var tip = UIPrefab("Tooltip", typeof(TooltipUI));
        Fill(tip, true);
        Set(ui, "toolTipPrefab", (RectTransform)tip.transform);
    }
}
