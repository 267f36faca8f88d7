/*
 * Plays the assigned particle system when TriggerParticleSystem is called, and does nothing if
 * none is assigned.
 */
using UnityEngine;

public class ParticleTrigger : MonoBehaviour
{
    public ParticleSystem myParticleSystem; // Assign this in the Inspector
    public void TriggerParticleSystem()
    {
        if (myParticleSystem != null)
        {
            myParticleSystem.Play();
        }
    }
}
