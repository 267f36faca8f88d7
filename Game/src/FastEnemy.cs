/*
 * Adds nothing to EnemyBase, so all of its behaviour comes from the base class.
 */
using UnityEngine;

public class FastEnemy : EnemyBase
{
    
}
