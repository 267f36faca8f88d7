using UnityEngine;

/// <summary>
/// Empty component; it adds no behaviour.
/// </summary>
public class AnimatorEvents : MonoBehaviour
{
   
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
