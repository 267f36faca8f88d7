/*
 * Asks AudioManager to play the first Traps sound effect at this object's position on every frame.
 */
using UnityEngine;
public class helo : MonoBehaviour
{
    void Update()
    {
        AudioManager.Instance.PlaySFX(SoundKey.Traps, index: 0, position: transform.position);
    }

}
