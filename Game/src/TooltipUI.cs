using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System.Collections;



/// <summary>
/// The CanvasGroup drives alpha for fading and blocks raycasts only while visible.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class TooltipUI : MonoBehaviour
{
    [Header("Children")]
    public RectTransform rootRect;       // RectTransform du panel
    public TextMeshProUGUI titleText;       // (optionnel)
    public TextMeshProUGUI bodyText;        // texte principal
    public LayoutElement layoutElement;  // pour redimensionner selon le texte (optionnel)
    public CanvasGroup canvasGroup;

    [Header("Style")]
    public Vector2 padding = new Vector2(8, 6);
    public float maxWidth = 480f;

    [Header("Animation")]
    public float fadeIn = 0.08f;
    public float fadeOut = 0.06f;
    /// <summary>
    /// Added to every position in SetPosition; SetOffset ignores its argument, so this inspector
    /// value is always the one used.
    /// </summary>
    public Vector2 offset = new Vector2(12, -200);
    bool followMouse = true;
    RectTransform parentCanvasRect;
    RectTransform anchorRect;            // si on ancre à un élément UI

    Coroutine fadeCoroutine;

    void Awake()
    {
        if (canvasGroup == null) canvasGroup = GetComponent<CanvasGroup>();
        // Must be instantiated under a RectTransform parent, which the manager does with the
        // canvas transform.
        parentCanvasRect = transform.parent.GetComponent<RectTransform>();
        // Starts hidden and inactive, so Update does not run until ShowImmediate activates it.
        HideImmediate();
    }

    void Update()
    {
        // si suit la souris et actif
        if (!gameObject.activeSelf) return;
        // An anchor takes priority over following the mouse; both re-clamp through the manager
        // every frame.
        if (anchorRect != null)
        {
            // anchored: position de l'élément en screen space
            Vector2 anchorScreen = RectTransformUtility.WorldToScreenPoint(null, anchorRect.position);
            TooltipManager.Instance.PositionTooltip(anchorScreen);
        }
        else if (followMouse)
        {
            Vector2 mouse = Input.mousePosition;
            TooltipManager.Instance.PositionTooltip(mouse);
        }
    }

    public void SetText(string body, string title = null)
    {
        if (titleText != null)
        {
            // The title object is hidden for a null or empty title.
            titleText.gameObject.SetActive(!string.IsNullOrEmpty(title));
            titleText.text = title ?? string.Empty;
        }
        if (bodyText != null) bodyText.text = body ?? string.Empty;


    }

    public void SetOffset(Vector2 off) { /* pas encore utilisé si on positionne directly */ }

    public void SetFollow(bool follow) { followMouse = follow; }

    public void AnchorTo(RectTransform anchor)
    {
        anchorRect = anchor;
        followMouse = false;
    }

    public void ShowImmediate()
    {
        gameObject.SetActive(true);
        SetAlpha(1f);
        // Ajuste largeur si layoutElement existant
        if (layoutElement != null)
        {
            // souvent tu veux clamp width
            float desired = bodyText.preferredWidth + padding.x * 2f;
            // Example: a 600-wide body with 8 padding wants 616 and is capped at 480.
            layoutElement.preferredWidth = Mathf.Min(desired, maxWidth);
            LayoutRebuilder.ForceRebuildLayoutImmediate(rootRect);
        }
    }

    public void Show(float duration = -1f)
    {
        if (fadeCoroutine != null) StopCoroutine(fadeCoroutine);
        fadeCoroutine = StartCoroutine(Fade(0f, 1f, fadeIn));

    }

    public void Hide(float duration = -1f)
    {
        // An inactive object cannot start a coroutine, so hiding an already hidden tooltip returns
        // early.
        if (!gameObject.activeInHierarchy)
            return;

        if (fadeCoroutine != null) StopCoroutine(fadeCoroutine);
        // Fades from the current alpha, so a partly faded tooltip does not jump back to opaque
        // before fading out.
        fadeCoroutine = StartCoroutine(Fade(canvasGroup.alpha, 0f, fadeOut, () => HideImmediate()));
    }

    public void HideImmediate()
    {
        gameObject.SetActive(false);
        SetAlpha(0f);
    }

    // positionne en coordonnées locales du canvasRect
    public void SetPosition(Vector2 canvasLocalPos)
    {
        if (rootRect == null) rootRect = GetComponent<RectTransform>();
        rootRect.anchoredPosition = canvasLocalPos + offset;
    }

    // optionnel : clamp pour garder la tooltip dans le canvas
    public void ClampToCanvas(RectTransform canvasRect)
    {
        if (rootRect == null) rootRect = GetComponent<RectTransform>();

        // conversion de corners en coordonnées locales du canvas et clamp
        // Simple approche : clamp anchoredPosition
        Vector3[] canvasCorners = new Vector3[4];
        canvasRect.GetWorldCorners(canvasCorners); // bottom-left, top-left, top-right, bottom-right

        Vector3[] tooltipCorners = new Vector3[4];
        rootRect.GetWorldCorners(tooltipCorners);

        Vector2 delta = Vector2.zero;
        // left
        float leftDist = tooltipCorners[0].x - canvasCorners[0].x;
        float rightDist = tooltipCorners[2].x - canvasCorners[2].x;
        // Pushes the tooltip back inside; if it is wider than the canvas, the right-edge
        // correction wins because it is applied last.
        if (leftDist < 0f) delta.x = -leftDist;
        if (rightDist > 0f) delta.x = -rightDist;

        float bottomDist = tooltipCorners[0].y - canvasCorners[0].y;
        float topDist = tooltipCorners[2].y - canvasCorners[2].y;
        // Corner 0 is bottom-left and corner 2 top-right, so these compare the bottom edges and
        // then the top edges.
        if (bottomDist < 0f) delta.y = -bottomDist;
        if (topDist > 0f) delta.y = -topDist;

        // applique delta
        rootRect.position += (Vector3)delta;
    }

    IEnumerator Fade(float from, float to, float time, System.Action onComplete = null)
    {
        float t = 0f;
        SetAlpha(from);
        // A zero or negative time skips the loop and goes straight to the end alpha and the
        // callback.
        while (t < time)
        {
            // Unscaled time, so fades finish even while the game is paused.
            t += Time.unscaledDeltaTime;
            float v = Mathf.Clamp01(t / time);
            SetAlpha(Mathf.Lerp(from, to, v));
            yield return null;
        }
        SetAlpha(to);
        onComplete?.Invoke();
    }

    void SetAlpha(float alpha)
    {
        if (canvasGroup == null) canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.alpha = alpha;
        // Below 0.01 alpha the tooltip stops blocking clicks on elements beneath it.
        canvasGroup.blocksRaycasts = (alpha > 0.01f);
    }
}
