using UnityEngine;


/// <summary>
/// Singleton que gère la création / affichage d'un TooltipUI.
/// Placer ce script sur un GameObject global dans la scène.
/// Assigner le prefab TooltipUI dans l'inspecteur.
/// </summary>
public class TooltipManager : MonoBehaviour
{
    [Header("References")]
    public TooltipUI tooltipPrefab;            // prefab à instancier (TooltipUI)
    /// <summary>
    /// Found by the "MainGamePlayCanvas" tag in Awake; Awake throws if no object carries that tag.
    /// </summary>
    private Canvas rootCanvas;               // canvas global où le tooltip sera instancié

    [Header("Behaviour")]
    public float defaultDelay = 0.25f;       // délai avant affichage
    public Vector2 defaultOffset = new Vector2(12, -12);

    public static TooltipManager Instance { get; private set; }

    /// <summary>
    /// A single instance is created on first Show and reused, so only one tooltip is ever visible.
    /// </summary>
    TooltipUI activeTooltip = null;
    Coroutine hideCoroutine;

    void OnEnable()
    {
        // Subscribed only while enabled, so a disabled manager does not keep a handler on the
        // static event.
        PhaseManager.OnPhaseChanged += HideAfterPhaseChange;
    }
    void OnDisable()
    {
        PhaseManager.OnPhaseChanged -= HideAfterPhaseChange;
    }

    void Awake()
    {
        // A second manager destroys its own GameObject, keeping the first Instance and its canvas.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        rootCanvas = GameObject.FindWithTag("MainGamePlayCanvas").GetComponent<Canvas>();
    }

    /// <summary>
    /// Affiche un tooltip.
    /// - content: le texte principal (body)
    /// - title: optionnel
    /// - screenPosition: position souris (Vector2). Si null => utilise Input.mousePosition
    /// - delay: ignoré (délai géré par l'appelant)
    /// - offset: si null utilise defaultOffset
    /// - followMouse: si true, le tooltip suit la souris
    /// </summary>
    public TooltipUI Show(string content, string title = null, Vector2? screenPosition = null, float? delay = null, Vector2? offset = null, bool followMouse = true)
    {
        // Returns null here, so ShowFor, which dereferences the result, throws when the prefab or
        // canvas is missing.
        if (tooltipPrefab == null || rootCanvas == null)
        {
            Debug.LogWarning("TooltipManager is missing prefab or rootCanvas reference.");
            return null;
        }

        // instancier si nécessaire
        if (activeTooltip == null)
        {
            activeTooltip = Instantiate(tooltipPrefab, rootCanvas.transform);
        }

        activeTooltip.SetText(content, title);
        activeTooltip.SetFollow(followMouse);

        // A null position falls back to the current mouse position.
        Vector2 pos = screenPosition ?? (Vector2)Input.mousePosition;
        Vector2 off = offset ?? defaultOffset;
        activeTooltip.SetOffset(off);

        // show immédiatement (delai géré par l'appelant)
        activeTooltip.ShowImmediate();

        // position initiale (convert screen -> canvas local)
        PositionTooltip(pos);

        return activeTooltip;
    }

    /// <summary>
    /// Quand tu veux afficher un tooltip pour un élément UI (ex bouton) :
    /// transforme la position monde en screen point et affiche.
    /// </summary>
    public TooltipUI ShowFor(string content, string title, RectTransform anchor, float? delay = null, Vector2? offset = null, bool followMouse = false)
    {
        // ShowFor forces followMouse off by default; AnchorTo afterwards also turns it off and
        // makes Update track the anchor.
        Vector2 pos = RectTransformUtility.WorldToScreenPoint(rootCanvas.worldCamera, anchor.position);
        var tooltip = Show(content, title, pos, delay, offset, followMouse);
        tooltip.AnchorTo(anchor);
        return tooltip;
    }

    public void Hide(float fadeDuration = 0.12f)
    {
        // Nothing to hide before the first Show, so the call is ignored.
        if (activeTooltip == null) return;
        activeTooltip.Hide(fadeDuration);
    }

    // positionne en local canvas
    public void PositionTooltip(Vector2 screenPos)
    {
        if (activeTooltip == null) return;

        RectTransform canvasRect = rootCanvas.GetComponent<RectTransform>();

        // normalize to [0,1]
        Vector2 normalized = new Vector2(screenPos.x / Screen.width, screenPos.y / Screen.height);

        // convert to canvas local point (works for Screen Space - Camera too)
        Vector2 localPoint;
        // Overlay canvases need a null camera for the conversion; other modes use the canvas
        // camera.
        if (rootCanvas.renderMode == RenderMode.ScreenSpaceOverlay)
        {
            RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRect, screenPos, null, out localPoint);
            activeTooltip.SetPosition(localPoint);
        }
        else
        {
            RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRect, screenPos, rootCanvas.worldCamera, out localPoint);
            activeTooltip.SetPosition(localPoint);
        }

        // Auto clamp la tooltip dans le canvas (optionnel mais recommandé)
        activeTooltip.ClampToCanvas(canvasRect);
    }

    /// <summary>
    /// Any phase change fades the tooltip out, whatever the new phase is.
    /// </summary>
    void HideAfterPhaseChange(PhaseManager.Phase phase)
    {
        Hide();
    }
}
