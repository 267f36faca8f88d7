/*
 * Singleton tooltip panel that follows the mouse each frame. Show sets the text, then waits
 * briefly before activating the panel and its layout group, and Hide turns both off.
 */
using System.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TooltipSystem : MonoBehaviour
{
    public static TooltipSystem Instance;

    [Header("UI References")]
    public TextMeshProUGUI tooltipText;

    private RectTransform tooltipRect;

    private void Awake()
    {
        Instance = this;
        tooltipRect = GetComponent<RectTransform>();
        Hide();
    }

    private void Update()
    {
        if (tooltipRect != null)
        {
            Vector2 mousePos = Input.mousePosition;
            // Placed 15 px right of and 100 px above the mouse.
            tooltipRect.position = mousePos + new Vector2(15f, 100f); 
        }
    }

    public async void Show(string message, Vector2 targetUIPos)
    {
        // Update overrides this anchored position with the mouse-following one on the next frame.
        tooltipRect.anchoredPosition = new Vector2(0, targetUIPos.y + 40);
        tooltipText.text = message;
        await Task.Delay(1);
        tooltipRect.gameObject.SetActive(true);
        await Task.Delay(1);
        tooltipRect.GetComponent<HorizontalLayoutGroup>().enabled = true;
    }

    public void Hide()
    {
        tooltipRect.gameObject.SetActive(false);
        tooltipRect.GetComponent<HorizontalLayoutGroup>().enabled = false;

    }
}
