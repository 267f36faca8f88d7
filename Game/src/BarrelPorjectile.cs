/*
 * A projectile that explodes on touching an enemy. It stops, damages every EnemyBase found in a
 * sphere around itself, can stun them, spawns an effect and plays the "Explosion" animation.
 * Destroy then removes the object. When stunning, it first waits TimeStun seconds and releases the
 * recorded enemies. Five or more kills from one blast unlock an achievement.
 */
using UnityEngine;
using System.Collections.Generic;

public class BarrelPorjectile : Projectile
{
    public GameObject explosiveEffect;
    public float ExplosiveRadius = 5f;
    public float damage;
    public bool StunEnemy;
    public float TimeStun;
    /// <summary>
    /// Enemies stunned by this blast, kept so RestunEnemy can release them later.
    /// </summary>
    List<EnemyBase> stunnedEnemies = new List<EnemyBase>();


    public override void OnTriggerEnter(Collider other)
    {
        var enemy = other.gameObject.GetComponent<EnemyBase>();

        // Colliders without EnemyBase are ignored and the projectile does not stop.
        if (enemy == null)
            return;

        Explosive(enemy);
    }

    void Explosive(EnemyBase enemy)
    {

        Stop();
        ApplyAreaDamage(transform.position, ExplosiveRadius);

        if (explosiveEffect == null)
            return;
        // The effect appears at the struck enemy's position, not at the blast centre.
        Instantiate(explosiveEffect, enemy.transform.position, Quaternion.identity);
    }

    void ApplyAreaDamage(Vector3 center, float radius)
    {
        // Each collider in range is handled on its own, and GetComponent looks only on that
        // collider's GameObject.
        Collider[] hits = Physics.OverlapSphere(center, radius);
        int kills = 0;
        foreach (Collider hit in hits)
        {
            EnemyBase npc = hit.GetComponent<EnemyBase>();
            if (npc != null)
            {

                bool killed = npc.TakeDamage(damage, 0, npc.transform.position, npc.transform.forward, explosionForce, myTower);
                if (StunEnemy)
                {
                    npc.Stun();
                    stunnedEnemies.Add(npc);
                }

                // TakeDamage reports whether this hit killed the enemy, and those kills are
                // counted for the achievement check below.
                if (killed)
                    kills++;
            }
        }

        if (kills > 0)
        {
            Debug.Log($"BOOM! This bomb killed {kills} enemies.");
            // Requires both a live AchievementsManager and at least five kills in this single
            // blast.
            if (AchievementsManager.Instance && kills >= 5)
            {
                AchievementsManager.Instance.UnlockSteamAchievement("NEW_ACHIEVEMENT_1_4");
            }
        }

        gameObject.GetComponent<Animator>().Play("Explosion");
    }

    public void Destroy()
    {
        if (StunEnemy)
        {
            // The stun lasts TimeStun seconds from when Destroy is called, not from the explosion.
            Invoke("RestunEnemy", TimeStun);
            return;
        }

        Destroy(gameObject);
    }

    void RestunEnemy()
    {
        foreach (EnemyBase enemy in stunnedEnemies)
        {
            enemy.UnStun();
        }
        Destroy(gameObject);
    }
}
