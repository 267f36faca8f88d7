/*
 * Animation events call these methods to drive particle systems: footsteps, a flag fall that stops
 * the steps and starts the fall and buff effects, then a final step that swaps the buff for the
 * last effect.
 */
using UnityEngine;

public class FXTrigger : MonoBehaviour
{
    public ParticleSystem fx;
    public ParticleSystem steps;
    public ParticleSystem FalgFall;
    public ParticleSystem FlagBuff;
    public ParticleSystem FalgFallFinalPS;

    // For animation event
    public void PlayFX()
    {
        if (fx != null)
            fx.Play();
    }
    public void Step()
    {
        steps.Play();
    }
    public void FlagFall()
    {
        steps.Stop();
        FalgFall.Play();
        FlagBuff.Play();
    }
    public void FlagFallFinal()
    {
        FlagBuff.Stop();
        FalgFallFinalPS.Play();
    }
}
