/*
 * Goblin enemy that adds only a public integer health field defaulting to 50.
 */
using UnityEngine;

public class Goblin : EnemyBase
{
    [Header("Goblin Vars")]
    public int health = 50;

 
}
