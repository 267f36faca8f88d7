/*
 * Points a pulsing UI arrow at a world target for the player. A caller hands over the target
 * through EnableTheIndicator. Update hides the arrow once the player comes within hideDistance
 * and, at some tutorial steps, reports the arrival to TutorialManager. Otherwise UpdateArrowPos
 * places the arrow each frame: beside the target when it is on screen, or at a padded screen edge
 * when it is not. The instance survives scene loads, and Start reads the player from
 * PlayerController.Instance, so that singleton must exist by then.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Steamworks;

public class ArrowIndicator : MonoBehaviour
{
    public static ArrowIndicator Instance;
    public Transform target;

    private Transform player;

    public RectTransform arrowRT;

    [SerializeField] Image arrowUI;
    public Canvas canvas;
    private Camera cam;
    private RectTransform canvasRect;
    /// <summary>
    /// World distance at which the arrow hides itself. EnableTheIndicator replaces it only when
    /// given a positive offset, and the new value stays for later targets.
    /// </summary>
    private float hideDistance = 3.5f;
    /// <summary>
    /// Set from EnableTheIndicator's bounce argument; when it is false, Update never hides the
    /// arrow on arrival.
    /// </summary>
    private bool hideMe = true;

    void Awake()
    {
        cam = Camera.main;

        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Debug.LogError("WTF");
            Destroy(gameObject);
        }

        // Loops forever, scaling to 1.2 and back over half a second each way, independent of where
        // the arrow is placed.
        arrowRT.DOScale(1.2f, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
    }

    void Start()
    {
        canvasRect = canvas.GetComponent<RectTransform>();
        player = PlayerController.Instance.transform;
    }

    void Update()
    {
        // Nothing runs until a target has been given and Start has found the player.
        if (target == null || player == null || arrowUI == null)
            return;

        // Requiring arrowUI.enabled makes arrival fire once per EnableTheIndicator call; after
        // hiding, later frames skip this block and keep positioning the invisible arrow.
        if (Vector3.Distance(player.position, target.position) <= hideDistance && hideMe && arrowUI.enabled)
        {
            DisableTheIndicator();

            // The tutorial step picks the arrival event: step 4 reports the mining area, steps 5,
            // 16 and 23 report the combat area, and other steps send nothing.
            if (TutorialManager.Instance != null && TutorialManager.CurrentStepNumber == 4)
            {
                TutorialManager.Instance.OnEventTriggered("MiningArea");
            }
            if (TutorialManager.Instance != null && TutorialManager.CurrentStepNumber == 5)
            {
                TutorialManager.Instance.OnEventTriggered("CombatArea");
            }
            if (TutorialManager.Instance != null && TutorialManager.CurrentStepNumber == 16)
            {
                TutorialManager.Instance.OnEventTriggered("CombatArea");
            }
            if (TutorialManager.Instance != null && TutorialManager.CurrentStepNumber == 23)
            {
                TutorialManager.Instance.OnEventTriggered("CombatArea");
            }
            return;
        }

        UpdateArrowPos();
    }

    void UpdateArrowPos()
    {
        Vector3 screenPos = cam.WorldToScreenPoint(target.position);
        bool behind = screenPos.z < 0f;
        if (behind)
        {
            // A point behind the camera projects mirrored about the screen centre, so mirroring it
            // back there makes the arrow point the right way round.
            screenPos = new Vector3(Screen.width - screenPos.x, Screen.height - screenPos.y, -screenPos.z);
        }

        bool insideScreen = screenPos.x >= 0f && screenPos.x <= Screen.width && screenPos.y >= 0f && screenPos.y <= Screen.height && !behind;

        // While the target is visible, the arrow sits between the target and the player, 1.2 times
        // the larger x or y extent of the target's first child renderer away from it, or 1 world
        // unit away when there is no renderer.
        if (insideScreen)
        {
            float offsetDistance = 1f;
            Renderer rend = target.GetComponentInChildren<Renderer>();
            if (rend != null)
            {
                Bounds bounds = rend.bounds;
                offsetDistance = Mathf.Max(bounds.extents.x, bounds.extents.y) * 1.2f;
            }

            Vector3 dir = (player.position - target.position).normalized;
            Vector3 projectedWorldPos = target.position + dir * offsetDistance;

            Vector3 projectedScreen = cam.WorldToScreenPoint(projectedWorldPos);
            // Overlay canvases take a null camera for this conversion; camera-based canvases need
            // cam.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRect, projectedScreen, canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : cam, out Vector2 localPos);
            arrowRT.localPosition = localPos;

            // Atan2 gives the angle of the target's screen offset from the centre, measured from
            // the +x axis; subtracting 90 degrees turns the rect's own up direction onto that
            // line.
            Vector3 fromCenter = screenPos - new Vector3(Screen.width / 2f, Screen.height / 2f);
            Vector2 dirOnScreen = fromCenter.normalized;
            float angle = Mathf.Atan2(dirOnScreen.y, dirOnScreen.x) * Mathf.Rad2Deg;
            arrowRT.rotation = Quaternion.Euler(0f, 0f, angle - 90f);
        }
        else
        {
            Vector2 screenCenter = new Vector2(Screen.width, Screen.height) / 2f;
            Vector2 dir = ((Vector2)screenPos - screenCenter).normalized;

            // Off screen, the direction from the centre is stretched out to a rectangle inset 90
            // pixels from each edge: the larger component is set to the half-size and the other
            // follows through the slope. For example, on a 1920x1080 screen a target straight left
            // gives dir (-1, 0) and clamped (-870, 0), which puts the arrow at (90, 540).
            float padding = 90f;
            float halfW = (Screen.width / 2f) - padding;
            float halfH = (Screen.height / 2f) - padding;

            Vector2 clamped = dir;
            float slope = dir.y / dir.x;
            if (Mathf.Abs(dir.x) > Mathf.Abs(dir.y))
            {
                clamped = new Vector2(Mathf.Sign(dir.x) * halfW, Mathf.Sign(dir.x) * halfW * slope);
            }
            else
            {
                clamped = new Vector2(Mathf.Sign(dir.y) * halfH / slope, Mathf.Sign(dir.y) * halfH);
            }

            Vector2 edgeScreenPos = screenCenter + clamped;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRect, edgeScreenPos, canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : cam, out Vector2 localPos);
            arrowRT.localPosition = localPos;

            Vector3 fromCenter = screenPos - new Vector3(Screen.width / 2f, Screen.height / 2f);
            Vector2 dirOnScreen = fromCenter.normalized;
            float angle = Mathf.Atan2(dirOnScreen.y, dirOnScreen.x) * Mathf.Rad2Deg;
            arrowRT.rotation = Quaternion.Euler(0f, 0f, angle - 90f);
        }
    }

    /// <summary>
    /// Only the image is hidden; the target is kept, and Update keeps repositioning the arrow.
    /// </summary>
    public void DisableTheIndicator()
    {
        if (arrowUI.enabled)
        {
            arrowUI.enabled = false;
        }
    }
    public void EnableTheIndicator(Transform target, bool bounce = true, float offSet = 0f)
    {
        if (offSet > 0f)
        {
            hideDistance = offSet;
        }
        this.target = target;
        hideMe = bounce;

        Debug.Log("Enable Arrow Indicator.");
        arrowUI.enabled = true;
    }

    Vector3 GetEdgeOfTarget()
    {
        Renderer rend = target.GetComponentInChildren<Renderer>();
        if (rend != null)
        {
            Bounds bounds = rend.bounds;
            return bounds.center - cam.transform.right * bounds.extents.x;
        }

        return target.position;
    }
}
