// The tower kinds beyond the five starters and unlocks, appended after them (the build buttons keep their numbers), and
// the parts each kind's own code reads: its projectile class, children, animator parameters and events, layer, attack type.
using System;
using System.Collections.Generic;
using UnityEngine;
using static Build;

public static partial class Prefabs
{
    static List<TurretBase> MoreTowers(List<TurretBase> towers)
    {
        towers.AddRange(new[]
        {
            Tower<MinigunTower>("MinigunTower", 25, 0, 6, 0.5f, 3, 30),
            Tower<BarrelTower>("BarrelTower", 25, 0, 7, 2f, 12, 5, BarrelParts),
            Tower<BarrelTuwer>("BarrelTuwer", 25, 0, 7, 2f, 12, 5, BarrelTuwerParts),
            Tower<ChargingBombgTower>("ChargingBombgTower", 20, 0, 5, 1f, 0, 1, ChargingParts),
            Tower<DecoyTower>("DecoyTower", 15, 0, 4, 1f, 0, 1, DecoyParts),
            Tower<GrandTower>("GrandTower", 30, 1, 6, 1.5f, 8, 10, GrandParts),
            Tower<HiveTower>("HiveTower", 30, 1, 8, 1f, 4, 10, HiveParts),
            Tower<RecycleTower>("RecycleTower", 25, 0, 6, 1.5f, 10, 10, RecycleParts),
            Tower<SawbladeTower>("SawbladeTower", 25, 0, 6, 1.5f, 10, 10, SawParts),
            Tower<TeslaCoilTower>("TeslaCoilTower", 30, 1, 5, 1.5f, 8, 10, TeslaParts),
            Tower<bowTower>("bowTower", 15, 0, 8, 1f, 8, 15, BowParts),
            Tower<dotTower>("dotTower", 25, 0, 5, 1.5f, 4, 10, DotParts),
            Tower<MineTower>("MineTower", 25, 0, 6, 2f, 10, 5, MineParts),
        });
        return towers;
    }

    // The Attack clip calls onAttack, then the kind's shot counter (shooting), whose trigger opens a blank volley clip.
    static void Volley(GameObject p, string trigger)
    {
        var ctrl = Anim(p, ("Idle", 1, null, 0)).Bind("IsShooting", "Attack").Bind(trigger, trigger);
        ctrl.AddClip(AnimationClip.Create("Attack", 0.5f, false, AnimationClip.Event("onAttack", 0.25f), AnimationClip.Event("shooting", 0.3f)));
        ctrl.AddClip(AnimationClip.Create(trigger, 0.2f));
    }

    // The canon's bomb leaves, with its first special, a poison area (trigger sphere) that goes after a few seconds.
    static void CanonParts(GameObject p, CanonTower t)
    {
        var area = Prefab("PoisonArea", typeof(SphereCollider), typeof(AreaToDamage));
        area.GetComponent<SphereCollider>().isTrigger = true; area.GetComponent<SphereCollider>().radius = 2.5f;
        Set(area.GetComponent<AreaToDamage>(), "timeBeforeDestroy", 3f);
        Set(t.projectilePrefab.GetComponent<BombProjectile>(), "areaToDamagePrefab", area.GetComponent<AreaToDamage>());
    }

    // The sniper shoots its own bullet (pierce or explode); its first special's cooldown and reload.
    static void SniperParts(GameObject p, sniperTower t)
    {
        t.ProjectilePrefab = Projectile("SniperBullet", typeof(sniperBullet));
        Set(t, "coolDown", 1.5f); Set(t, "Reloadspeed", 1f);
    }

    // A barrel rolled by an impulse: a solid sphere with its own falling body.
    static void BarrelParts(GameObject p, BarrelTower t)
    {
        var b = Prefab("Barrel", typeof(SphereCollider), typeof(Rigidbody), typeof(BarrelProjectile));
        b.GetComponent<SphereCollider>().radius = 0.4f;
        b.GetComponent<BarrelProjectile>().rb = b.GetComponent<Rigidbody>();
        Fill(b);
        t.barrelPrefab = b;
    }

    // Its barrel flies as a projectile and explodes through an "Explosion" clip that calls Destroy; the kind has its own
    // muzzle field.
    static void BarrelTuwerParts(GameObject p, BarrelTuwer t)
    {
        var b = Projectile("ExplodingBarrel", typeof(BarrelPorjectile));
        Anim(b, ("Roll", 1, null, 0), ("Explosion", 0.5f, "Destroy", 0.45f));
        t.barrelObject = b;
        Set(t, "muzzle", ((TurretBase)t).muzzle);
        Volley(p, "ShootBarrel");
    }

    // Charged on the Bombg layer by the explosions around it, full after one blast nearby.
    static void ChargingParts(GameObject p, ChargingBombgTower t)
    {
        p.layer = L("Bombg");
        t.maxCharge = 5;
    }

    // Activate plays the particles; Done smokes, drops a diamond lure, lets the lured enemies go and resets to Nothing.
    static void DecoyParts(GameObject p, DecoyTower t)
    {
        var ctrl = Anim(p, ("Nothing", 1, null, 0), ("Activate", 0.5f, "TriggerParticleSystem", 0.1f)).Bind("Activate", "Activate").Bind("Done", "Done");
        ctrl.AddClip(AnimationClip.Create("Done", 1, false, AnimationClip.Event("ParticleTriggerSmoke", 0.1f), AnimationClip.Event("SpawnDiamond", 0.2f),
            AnimationClip.Event("ReleaseAttractedEnemies", 0.8f), AnimationClip.Event("ResetMe", 0.9f)));
        Set(t, "timeToStay", 3f);
        Set(t, "myParticleSystem", new[] { Child(p, "Sparks", typeof(ParticleSystem)).GetComponent<ParticleSystem>(), Child(p, "Smoke", typeof(ParticleSystem)).GetComponent<ParticleSystem>() });
        var d = Prefab("Diamond", typeof(BoxCollider), typeof(SphereCollider), typeof(Rigidbody), typeof(DiamondToFollow));
        d.GetComponent<BoxCollider>().size = Vector3.one * 0.3f;
        d.GetComponent<SphereCollider>().isTrigger = true; d.GetComponent<SphereCollider>().radius = 1.5f;
        Set(d.GetComponent<DiamondToFollow>(), "timeToStay", 3f);
        Set(t, "diamondPrefab", d.GetComponent<Rigidbody>());
    }

    // Its bullet leaves an acid zone (trigger sphere) that slows; a child trigger (off the Building layer the hover ray
    // reads) notes the towers built in range.
    static void GrandParts(GameObject p, GrandTower t)
    {
        var acid = Prefab("Acid", typeof(SphereCollider), typeof(AcidDamage));
        acid.GetComponent<SphereCollider>().isTrigger = true;
        var bullet = Projectile("AcidBullet", typeof(grandTowerBullet));
        bullet.GetComponent<grandTowerBullet>().AcidObject = acid;
        t.projectilePrefab = bullet;
        Set(t, "damageTimer", 1f); Set(t, "percentageSpeedAcid", 40f); Set(t, "UpgrateAcidWidth", 3f); Set(t, "UpgratePercentageSpeedAcid", 60f);
        var range = Child(p, "TowersInRange", typeof(SphereCollider), typeof(Rigidbody), typeof(ToCheckTowerIsBuildInRange));
        range.GetComponent<SphereCollider>().isTrigger = true; range.GetComponent<SphereCollider>().radius = 1.5f;
        range.GetComponent<Rigidbody>().isKinematic = true; range.layer = 0;
        Set(range.GetComponent<ToCheckTowerIsBuildInRange>(), "myTower", t);
    }

    // Drones (tagged Drone, their own muzzle and bullet) and the Hive Mother.
    static void HiveParts(GameObject p, HiveTower t)
    {
        var d = Prefab("Drone", typeof(SphereCollider), typeof(Drone));
        d.tag = "Drone";
        d.GetComponent<SphereCollider>().isTrigger = true; d.GetComponent<SphereCollider>().radius = 0.2f;
        var drone = d.GetComponent<Drone>();
        drone.projectilePrefab = Projectile("Bullet");
        drone.muzzle = Child(d, "Muzzle").transform;
        t.dronePrefab = d;
        t.hiveMotherPrefab = Prefab("HiveMother", typeof(HiveMother));
    }

    // Lobs bombs (Deployable) that burst on the Ground and leave a slowing field (trigger box).
    static void RecycleParts(GameObject p, RecycleTower t)
    {
        t.turretStats.attackType = AttackType.Deployable;
        var slow = Prefab("SlowField", typeof(BoxCollider), typeof(SlowEffect));
        slow.GetComponent<BoxCollider>().isTrigger = true;
        Set(slow.GetComponent<SlowEffect>(), "slowPercentage", 0.5f); Set(slow.GetComponent<SlowEffect>(), "timeBeforeDestroy", 3f);
        var bomb = Projectile("RecycleBomb", typeof(RecycleProjectile));
        var rp = bomb.GetComponent<RecycleProjectile>();
        rp.rb = bomb.GetComponent<Rigidbody>(); rp.rb.useGravity = true; // lobbed
        Set(rp, "objectToSlow", slow);
        t.projectilePrefab = bomb;
    }

    // A blade that flies from one of the nearest enemies to the next.
    static void SawParts(GameObject p, SawbladeTower t) { t.projectilePrefab = Projectile("Sawblade", typeof(SawProjectile)); }

    // Chains lightning (AoE), a blank trail flying to each enemy hit.
    static void TeslaParts(GameObject p, TeslaCoilTower t)
    {
        t.turretStats.attackType = AttackType.AoE;
        t.electricTrailPrefab = Prefab("ElectricTrail", typeof(ParticleSystem));
    }

    // Shoots a plain arrow (the field's name as written).
    static void BowParts(GameObject p, bowTower t) { t.projectoleObject = Projectile("Arrow"); }

    // A turning wheel with its own Animator; a main shot that fans pellets.
    static void DotParts(GameObject p, dotTower t)
    {
        t.wheel = Child(p, "Wheel", typeof(Animator)).transform;
        var shot = Projectile("Shot", typeof(shootgun));
        shot.GetComponent<shootgun>().MainProjectile = true;
        shot.GetComponent<shootgun>().bulletPrefab = Projectile("Pellet", typeof(shootgun));
        t.projectoleObject = shot;
    }

    // Lobs mines (the field's name as written); its first special's reload.
    static void MineParts(GameObject p, MineTower t)
    {
        t.ProjecitleObject = Projectile("Mine", typeof(MineProjectie));
        Set(t, "reloadTimeUpgrade", 1f);
        Volley(p, "ShootProjectile");
    }
}
