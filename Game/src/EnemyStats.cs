/*
 * Asset holding shared base settings for one enemy type, such as health, speed, resistances,
 * flying and elite flags, gold reward and effect prefabs, and it can be created from the editor's
 * asset menu.
 */
using UnityEngine;
[CreateAssetMenu(fileName = "EnemyStats", menuName = "Scriptable Objects/EnemyStats")]
public class EnemyStats : ScriptableObject
{
    [Header("Base Stats")]
    public float maxHealth; 
    public float speed;
    public enum DamageResistanceType { Normal, Magical}
    public DamageResistanceType damageResistanceType;
    public float armor;
    public float magicResistance;
    public bool isFlying;
    public bool IsEliteEnemie;
    public int rewardGold;
    [Header("Particels")]
    public GameObject DeathEffect;
    public GameObject DamageEffect;
}
