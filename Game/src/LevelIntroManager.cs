using UnityEngine;

public class LevelIntroManager : MonoBehaviour
{
    public static LevelIntroManager Instance { get; private set; }

    // Use this for tile tag (default "Tile")
    [Header("Tile Settings")]
    public string tileTag = "Tile";

    // The animation wave speed (and the highlight's fade speed)
    [Tooltip("The wave speed applied to both position/scale and highlight fade.")]
    public float staggerSpeed = 0.01f;

    void Awake()
    {
        // The first instance wins; a later duplicate destroys its whole GameObject.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }
}
