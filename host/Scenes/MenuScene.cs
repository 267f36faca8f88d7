// Scene 0, the main menu: camera, event system, the persistent scene loader, the game services (EconomyServices), and the menu canvas tagged
// MainGamePlayCanvas whose first child holds the buttons (Start, Tutorial, Continue, Options, Tree, Discord, Quit)
// and, third, the slot the options panel goes into.
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Build;

public static class MenuScene
{
    public static void Build()
    {
        Common.CameraAndEvents(false);
        Common.Persistent();

        var canvas = Common.Canvas("MenuCanvas");
        var menu = Obj("Menu", canvas.transform);
        var buttons = Obj("Buttons", menu.transform);
        var logo = Obj("Logo", menu.transform, typeof(Image), typeof(LogoLocsManager));
        Set(Set(logo.GetComponent<LogoLocsManager>(), "logoImage", logo.GetComponent<Image>()), "logos",
            new[] { Sprite("Logo_TCH"), Sprite("Logo_SCH"), Sprite("Logo_JP"), Sprite("Logo_KR"), Sprite("Logo"), Sprite("Logo_Default") });
        Obj("OptionsHolder", menu.transform);

        var mm = Obj("MainMenuManager", null, typeof(MainMenuManager)).GetComponent<MainMenuManager>();
        mm.settingsprefab = Prefabs.Settings;
        Set(mm, "audioManagerPref", Prefabs.Audio);
        foreach (var (name, act) in new (string, Action)[] { ("Start", mm.OnStartClicked), ("Tutorial", mm.OnTutorialClicked),
            ("Continue", mm.OnContinueClicked), ("Options", mm.OnOptionsClicked), ("CloseOptions", mm.OnCloseOptionsClicked),
            ("Tree", mm.OnTreeClicked), ("Discord", mm.OnDiscordClicked), ("Quit", mm.OnQuitClicked) })
        {
            var b = Common.Button(buttons, name);
            b.onClick.AddListener(() => act());
            b.gameObject.AddComponent<MainMenuUIButton>(); // hover and click: scale and sound (with its UIHoverAction)
            if (name == "Continue") { Set(mm, "contiuneButton", b.gameObject); Set(mm, "continurButtno", b); b.gameObject.SetActive(false); }
            if (name == "Discord") Set(mm, "discordButton", b.transform);
        }
        Obj("EconomyServices", null, typeof(EconomyServices));
        // The wishlist prompt over the menu: its view, the follow-up view (hidden) and the buttons.
        var wish = Obj("Wishlist", canvas.transform, typeof(whishlistManager));
        var views = new[] { Obj("WishlistView", wish.transform), Obj("WishlistThanks", wish.transform) };
        views[1].SetActive(false);
        Set(Set(Set(wish.GetComponent<whishlistManager>(), "wishlistGameObjects", views), "proceedButton", Common.Button(views[0], "WishlistNow")),
            "okButton", Common.Button(wish, "WishlistOk"));
    }
}
