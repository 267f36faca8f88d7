// Scene pieces the game's own code drives: the build grid's tile, the loading screen's tips, the menu's button effects,
// a level object shown by phase, a platform raised at a wave.
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static partial class Prefabs
{
    // The build grid's tile (GridManager colours its renderer): it drops in (TileEntranceAnimation, at the
    // LevelIntroManager's stagger), then its highlight child fades in and out, and again in build mode (TileHighlight).
    public static GameObject GridTile => Once("gridTile", () =>
    {
        var p = Prefab("Tile", typeof(MeshRenderer), typeof(TileHighlight), typeof(TileEntranceAnimation));
        var here = Child(p, "BuildHere", typeof(MeshRenderer));
        Set(Set(p.GetComponent<TileHighlight>(), "rootObject", here), "renderersToFade", new Renderer[] { here.GetComponent<MeshRenderer>() });
        return p;
    });

    // The loading screen's background image and tip text, cycled by BagroundImages (its images and tips).
    public static void LoadingTips(GameObject screen)
    {
        var bg = Obj("Background", screen.transform, typeof(Image), typeof(BagroundImages)).GetComponent<BagroundImages>();
        bg.ImageGroup = true;
        bg.baground = bg.GetComponent<Image>();
        bg.LoadingImages.AddRange(new[] { Sprite("Loading0"), Sprite("Loading1"), Sprite("Loading2") });
        bg.text = Obj("Tip", screen.transform, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        bg.texts.AddRange(new[] { "Tip 1", "Tip 2", "Tip 3" });
    }

    // The level's pieces: an object whose children show in the Defending phase (PhaseObjectToggle), and a platform
    // raised at its wave's Preparing phase, its collider then off (WaveTransformTweener).
    public static void LevelPieces()
    {
        Obj("Barricade", Obj("DefendingProps", null, typeof(PhaseObjectToggle)).transform, typeof(MeshRenderer));
        var platform = Obj("Platform", null, typeof(BoxCollider), typeof(WaveTransformTweener));
        platform.transform.position = new Vector3(16, 0, 0);
        Set(platform.GetComponent<WaveTransformTweener>(), "platformCollider", platform.GetComponent<BoxCollider>());
    }
}
