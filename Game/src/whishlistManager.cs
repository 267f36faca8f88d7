/*
 * Shows a wishlist prompt with two pulsing buttons. Proceed opens the game's store page, in the
 * Steam overlay when Steam is initialized and in a browser otherwise. It then saves a PlayerPrefs
 * flag and swaps the first wishlist object for the second. Ok just hides the prompt. On Awake the
 * prompt hides itself when that flag was saved earlier, so it keeps appearing until the player has
 * proceeded once.
 */
using DG.Tweening;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class whishlistManager : MonoBehaviour
{
   [SerializeField] private Button proceedButton;
   [SerializeField] private Button okButton;
   [SerializeField] GameObject[] wishlistGameObjects;

   // Replace with your game's Steam App ID
   private const int appId = 0;

    private void Awake()
    {
        // Loops of -1 repeat forever, and Yoyo scales to 1.2 and back every 0.5 seconds.
        proceedButton.transform.DOScale(1.2f, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
        // Clears the old handlers first, so listeners set in the Inspector do not also fire.
        proceedButton.onClick.RemoveAllListeners();
        proceedButton.onClick.AddListener(()=> OpenSteamStorePage());

        okButton.transform.DOScale(1.2f, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
        okButton.onClick.RemoveAllListeners();
        okButton.onClick.AddListener(() => gameObject.SetActive(false));

        if (PlayerPrefs.HasKey("wishlisted"))
            gameObject.SetActive(false);
    }
    /// <summary>
    /// Opens the Steam store page for the game. If Steam is not initialized,
    /// it falls back to opening a browser URL.
    /// </summary>
    public void OpenSteamStorePage()
    {
        if (SteamManager.Initialized)
        {
            SteamFriends.ActivateGameOverlayToStore((AppId_t)appId, EOverlayToStoreFlag.k_EOverlayToStoreFlag_None);
        }
        else
        {
            Debug.LogWarning("Steam is not initialized. Opening browser instead...");
            Application.OpenURL($"https://store.steampowered.com/app/{appId}/");
        }

        AnalyticsEvents.ButtonClick("WishlistButton", "MainMenu");

        // Saved whichever path opened the page, since neither call returns a result.
        PlayerPrefs.SetInt("wishlisted", 1);
        wishlistGameObjects[0].SetActive(false);
        wishlistGameObjects[1].SetActive(true);
    }
}
