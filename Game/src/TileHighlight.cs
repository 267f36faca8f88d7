using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TileHighlight : MonoBehaviour
{
    [Header("Setup")]
    [Tooltip("The child object to turn ON/OFF (e.g., Use_Build_Here_Shader)")]
    [SerializeField] private GameObject rootObject;
    [Tooltip("Drag every object you want to fade here")]
    [SerializeField] private Renderer[] renderersToFade;

    [Header("Animation Settings")]
    [SerializeField] private float fadeDuration = 0.5f;
    [Tooltip("Random delay added to each tile so they don't all appear at once.")]
    [SerializeField] private float spawnStaggerTime = 0.2f;
    
    public float StaggerSpeed { get; set; } = 0.05f;

    private List<Material> materials = new List<Material>();
    private const string colorProperty = "_Color"; 
    
    private Coroutine fadeCoroutine;

    private void Awake()
    {
        // 1. Gather Materials
        if (renderersToFade != null)
        {
            foreach (var r in renderersToFade)
            {
                // Accessing r.material makes per-renderer copies, so fading one tile never fades
                // the others.
                if (r != null) materials.Add(r.material);
            }
        }
        
        // 2. Start Invisible
        SetAlpha(0f);
        
        // 3. Ensure hidden initially (IDLE)
        if (rootObject != null) rootObject.SetActive(false);
    }

    private void Start()
    {
    }

    private void OnDestroy()
    {
        // Removing an unadded handler is harmless, so this also works for tiles whose intro never
        // finished.
        UIManager.OnBuildModeChanged -= UpdateHighlight; // Unsubscribe
    }

    // PUBLIC: Called by the Board to do the initial "popping" effect
    public void StartIntroFadeSequence()
    {
        if (rootObject == null) return;

        // A running fade is stopped first, because two fades would fight over the same alpha.
        if (fadeCoroutine != null) StopCoroutine(fadeCoroutine);
        fadeCoroutine = StartCoroutine(IntroFadeSequenceRoutine());
    }

    private IEnumerator IntroFadeSequenceRoutine()
    {
        // 1. Wake up the object (It will render black/transparent)
        rootObject.SetActive(true);
        
        // 2. Fade IN to fully visible (Alpha 1)
        yield return StartCoroutine(FadeRoutine(1f, 0f, false)); 
        
        // 3. Wait a bit
        yield return new WaitForSeconds(0.5f); 
        
        // 4. Fade OUT to Invisible (Alpha 0) AND Disable
        yield return StartCoroutine(FadeRoutine(0f, 0f, true)); 

        // Build-mode events are only handled after the intro finishes, so they cannot break into
        // the intro sequence.
        UIManager.OnBuildModeChanged += UpdateHighlight; // Subscribe
    }

    // --- STANDARD LOGIC ---

    private void UpdateHighlight(bool isBuildMode)
    {
        if (rootObject == null) return;
        
        if (fadeCoroutine != null) StopCoroutine(fadeCoroutine);
        
        if (isBuildMode)
        {
            // Turn ON and Fade In Randomly
            rootObject.SetActive(true); 
            
            // Each tile waits a random 0 to spawnStaggerTime seconds, so tiles appear in a scatter
            // rather than together.
            float randomDelay = Random.Range(0f, spawnStaggerTime);
            
            // Fade to alpha 1 (Full Colored)
            fadeCoroutine = StartCoroutine(FadeRoutine(1f, randomDelay, false));
        }
        else
        {
            // Fade Out -> Disable
            fadeCoroutine = StartCoroutine(FadeRoutine(0f, 0f, true));
        }
    }

    private IEnumerator FadeRoutine(float targetAlpha, float delay, bool disableAfter = false)
    {
        if (delay > 0f) yield return new WaitForSeconds(delay);

        // With no materials there is nothing to fade, and the root is then never disabled here.
        if (materials.Count == 0) yield break;
        
        // Take the alpha of the first material as the starting point
        float startAlpha = materials[0].GetColor(colorProperty).a;
        float timer = 0f;

        while (timer < fadeDuration)
        {
            timer += Time.deltaTime;
            float newAlpha = Mathf.Lerp(startAlpha, targetAlpha, timer / fadeDuration);
            SetAlpha(newAlpha);
            yield return null;
        }

        // Ensure we land exactly on the target
        SetAlpha(targetAlpha);

        // If we were fading out, turn off the GameObject
        if (disableAfter)
        {
            rootObject.SetActive(false);
        }
    }

    private void SetAlpha(float alpha)
    {
        foreach (var mat in materials)
        {
            if (mat.HasProperty(colorProperty))
            {
                Color c = mat.GetColor(colorProperty);
                c.a = alpha;
                mat.SetColor(colorProperty, c);
            }
        }
    }
}
