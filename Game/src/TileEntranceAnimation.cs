/*
 * Plays each tile's entrance with DOTween: after a delay that grows with distance from the world
 * origin, the tile drops from above while growing from startScale, then starts its TileHighlight
 * fade.
 */
using UnityEngine;
using DG.Tweening;

public class TileEntranceAnimation : MonoBehaviour
{
    [Header("Animation Settings")]
    public float animationDuration = 0.6f;
    public Ease easeType = Ease.OutBounce;
    public float startHeightOffset = 5f;
    public bool useDistanceDelay = true;
    public float startScale = 0f;
    public float staggerSpeed = 0.05f;

    TileHighlight tileHighlight;

    void Awake()
    {
        tileHighlight = GetComponent<TileHighlight>();
    }

    void Start()
    {
        // A LevelIntroManager, when present, overrides this value so all tiles share one wave
        // speed.
        if (LevelIntroManager.Instance != null)
        {
            staggerSpeed = LevelIntroManager.Instance.staggerSpeed;
        }

        float delay = 0f;
        if (useDistanceDelay)
        {
            // A tile at (3,0,4) lies 5 units out, so with staggerSpeed 0.01 it waits 0.05 s.
            delay = Vector3.Distance(Vector3.zero, transform.position) * staggerSpeed;
        }

        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(delay);
        // From() makes the offset height the start, so the tile falls to its current height; Join
        // runs the scale alongside.
        seq.Append(transform.DOMoveY(transform.position.y + startHeightOffset, animationDuration)
                            .From()
                            .SetEase(easeType));
        seq.Join(transform.DOScale(startScale, animationDuration)
                            .From()
                            .SetEase(easeType));

        if (tileHighlight != null)
        {
            tileHighlight.StaggerSpeed = staggerSpeed;
            seq.OnComplete(() => { tileHighlight.StartIntroFadeSequence(); });
        }
    }
}
