using System.Collections.Generic;
using UnityEngine;

public class SmokeEnemy : EnemyBase
{
    [Header("Smoke Vars")]
    public float smokeLength = 4f;
    public Vector3 boxSize = new Vector3(2f, 2f, 1f);
    public LayerMask goblinLayer;

    private HashSet<EnemyBase> enemiesInSmokeLastFrame = new();

    bool enemiesCleared = false;

    public override void Update()
    {
        // On death this removes the smoke effect once from every enemy seen in the smoke, and
        // enemiesCleared stops it repeating.
        if(IsDead() && !enemiesCleared)
        {
            foreach (var enemy in enemiesInSmokeLastFrame)
            {
                enemy.ApplySmokeEffect(false);
            }
            enemiesCleared = true;
        }

        base.Update();
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.gray;
        // The gizmo box is centred half of smokeLength behind the enemy and scaled by boxSize.
        Gizmos.matrix = Matrix4x4.TRS(
            transform.position - transform.forward * (smokeLength / 2f),
            transform.rotation,
            boxSize
        );
        Gizmos.DrawWireCube(Vector3.zero, Vector3.one);
    }
}
