/*
 * An enemy made of stacked goblins that sheds riders as it takes damage. Each hit clamps health,
 * and crossing the next percentage threshold detaches one goblin from goblinStack to fall and then
 * walk on its own. At zero health one more goblin detaches and the stack is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class StackedEnemy : EnemyBase
{
    [Header("Stacked Vars")]
    public List<Transform> goblinStack;
    private float[] dropHealthPercentages = { 70f, 50f }; // thresholds: 3rd goblin falls at 70%, etc.
    public float detachPushDistance = 1.5f;
    private int nextDropThresholdIndex = 0;


    public override bool TakeDamage(float damage, float ArmorDealPerc, Vector3 hitPoint, Vector3 bulletDir, float explosionForce, TurretBase hitBy = null)
    {
        bool tookDamage = base.TakeDamage(damage, ArmorDealPerc, hitPoint, bulletDir, explosionForce, hitBy);

        currentHealth = Mathf.Clamp(currentHealth, 0, maxHealth);

        // Example: with maxHealth 200 and health 130 this gives 65, which is at or under 70, so
        // one goblin drops and the next threshold becomes 50.
        float healthPercentage = (currentHealth / maxHealth) * 100f;

        // Only one threshold is checked per hit, so a hit from 100% to 40% drops one goblin now
        // and the second on the next hit.
        if (nextDropThresholdIndex < dropHealthPercentages.Length &&
            healthPercentage <= dropHealthPercentages[nextDropThresholdIndex])
        {
            DetachTopGoblin(); // one drop per threshold
            nextDropThresholdIndex++;
        }


        if (currentHealth <= 0)
        {
            DetachTopGoblin(); // Simulate the falling off
            Destroy(gameObject);
        }

        return tookDamage;
    }

    new void TakeDamage(int damage)
    {
        currentHealth -= damage;

        // Calculate how many goblin should have fallen by now
        float healthPercentage = currentHealth / maxHealth * 100f;

        // Compare against thresholds
        if (nextDropThresholdIndex < dropHealthPercentages.Length &&
            healthPercentage <= dropHealthPercentages[nextDropThresholdIndex])
        {
            DetachTopGoblin(); // one drop per threshold
            nextDropThresholdIndex++;
        }

        if (currentHealth <= 0)
        {
            Destroy(gameObject);
        }
    }

    void DetachTopGoblin()
    {
        if (goblinStack.Count == 0) return;

        // The freed goblin counts as a separate live enemy for the wave.
        if (WaveManager.instance) WaveManager.instance.activeEnemies++;
        // Takes the first list entry, so the order of goblinStack decides which goblin leaves
        // first.
        Transform topGoblin = goblinStack[0]; // Bottom
        EnableComponents(topGoblin.gameObject);
        goblinStack.RemoveAt(0);

        topGoblin.SetParent(null);

        Animator animator = topGoblin.GetComponent<Animator>();

        // Without an Animator the goblin is only unparented and enabled, with no fall or recovery.
        if (animator != null)
        {
            animator.SetBool("Falling", true);
            animator.SetBool("Moving", false);

            topGoblin.GetComponent<Goblin>().GetMyAIPath().canMove = false;

            topGoblin.gameObject.AddComponent<GoblinRecover>().StartRecover();
        }
    }

    /// <summary>
    /// Turns on every Behaviour and Renderer so the goblin works outside the stack; colliders keep
    /// their current state until GoblinRecover enables the BoxCollider.
    /// </summary>
    void EnableComponents(GameObject obj)
    {
        // Get all components (Components will include Behaviours, Renderers, etc.)
        Component[] components = obj.GetComponents<Component>();

        foreach (Component component in components)
        {
            // Handle Behaviours (MonoBehaviour, etc.)
            if (component is Behaviour behaviour)
            {
                behaviour.enabled = true;
            }
            // Colliders are left as they are
            else if (component is Collider)
            {
                continue;
            }
            // Handle Renderers (MeshRenderer, SkinnedMeshRenderer)
            else if (component is Renderer renderer)
            {
                renderer.enabled = true;
            }
        }
    }
}
