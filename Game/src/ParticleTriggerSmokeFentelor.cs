/*
 * Plays the assigned particle system when ParticleTriggerSmoke is called. With none assigned, the
 * call does nothing.
 */
using UnityEngine;

public class ParticleTriggerSmokeFentelor : MonoBehaviour
{
    public ParticleSystem myParticleSystem; // Assign this in the Inspector
    public void ParticleTriggerSmoke()
    {
        if (myParticleSystem != null)
        {
            myParticleSystem.Play();
        }
    }
}
