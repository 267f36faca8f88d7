/*
 * Serializable set of prefabs and audio clips for a trap's damage and reset events.
 */
using UnityEngine;

[System.Serializable]
public class SpikeEffects
{
    public GameObject OnDamageEnemy;
    public GameObject OnReset;
    public AudioClip OnDamageEnemyAudio;
    public AudioClip OnResetAudio;
}
