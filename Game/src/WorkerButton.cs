/*
 * Sets up one worker purchase button from the CollectorBase.Instance.workers entry at an index.
 * Setup fills the price, icon and tooltip, starts the highlight pulse and wires hover tweens. It
 * also wires a left click that calls BuildWorker and a right click that calls DequeueCollector.
 * ShowHighlight and HideHighlight only toggle the pulsing image's visibility.
 */
using DG.Tweening;
using DG.Tweening.Core;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(UIHoverAction))]
public class WorkerButton : MonoBehaviour
{
    /// <summary>
    /// Setup overwrites this with the Button on this object, so a value assigned in the Inspector
    /// is replaced.
    /// </summary>
    public Button mainButton;

    public Image workerIcon;
    public TextMeshProUGUI workerPrice;
    public TextMeshProUGUI workerQueueNumber;
    public Image queueProgress;

    [SerializeField] private Image towerBG;
    [SerializeField] private Color normalColor;
    [SerializeField] private Color hoverColor;
    [SerializeField] private Color selectedColor;
    [SerializeField] private Image highlight;

    /// <summary>
    /// workerIndex indexes CollectorBase.Instance.workers; the lambdas read that list at click time,
    /// not at setup.
    /// </summary>
    public void Setup(int workerIndex)
    {
        // Loops forever, yoyoing between the current scale and 1.2 every half second.
        highlight.transform.DOScale(1.2f, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);

        UIHoverAction hoverAction = GetComponent<UIHoverAction>();

        if (hoverAction != null)
        {
            // These subscriptions are added on every Setup call and are never removed.
            hoverAction.OnHoverEnter += HoverTower;
            hoverAction.OnHoverExit += UnHoverTower;
        }

        mainButton = transform.GetComponent<Button>();
        // Clears earlier listeners so a repeated Setup does not queue the worker twice per click.
        mainButton.onClick.RemoveAllListeners();

        //right click to dequeue
        mainButton.gameObject.AddComponent<RightClickButton>().onRightClick += () =>
        {
            // RemoveAllListeners does not touch this handler, because each Setup adds a new
            // RightClickButton.
            CollectorBase.Instance.DequeueCollector(CollectorBase.Instance.workers[workerIndex].type, mainButton.transform, CollectorBase.Instance.workers[workerIndex].cost);
        };

        mainButton.onClick.AddListener(() =>
        {
            // The queue label and progress image are passed along with the worker's type and cost.
            CollectorBase.Instance.BuildWorker(CollectorBase.Instance.workers[workerIndex].type, CollectorBase.Instance.workers[workerIndex].cost, workerQueueNumber, queueProgress);
        });

        workerPrice.text = CollectorBase.Instance.workers[workerIndex].cost.ToString();
        workerIcon.sprite = CollectorBase.Instance.workers[workerIndex].icon;

        // The tooltip key is the worker type followed by "Description".
        gameObject.AddComponent<TooltipTrigger>().body = LocalizationManager.GetTranslation($"Workers/{CollectorBase.Instance.workers[workerIndex].type}Description");
    }

    public Button MainButton()
    {
        return mainButton;
    }

    private void HoverTower()
    {
        towerBG.DOColor(hoverColor, 0.2f).SetEase(Ease.Linear);
        // The icon rises to y 70 on hover, and UnHoverTower returns it to 13.
        workerIcon.rectTransform.DOAnchorPosY(70, 0.5f).SetEase(Ease.InSine);
    }

    private void UnHoverTower()
    {
        towerBG.DOColor(normalColor, 0.2f).SetEase(Ease.Linear);
        workerIcon.rectTransform.DOAnchorPosY(13, 0.5f).SetEase(Ease.OutSine);
    }

    public void ShowHighlight()
    {
        highlight.enabled = true;
    }

    public void HideHighlight()
    {
        highlight.enabled = false;
    }
}
