// Stand-in for Cartoon FX Remaster's CFXR_Effect (CartoonFX, package not available here): the global camera-shake switch the settings set.
using UnityEngine;

namespace CartoonFX
{
    public class CFXR_Effect : MonoBehaviour
    {
        public static bool GlobalDisableCameraShake;
    }
}
