// The story scene (no scene of the build's first four holds one): a StorySequenceManager on a canvas with its Next,
// Back and Restart buttons (each with a CanvasGroup, the label the first child of Next), the image and text element
// prefabs, its sfx and music sources, and a three-step sequence that leads into the tutorial by name.
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static class StoryScene
{
    public static void Build()
    {
        Common.CameraAndEvents(false);
        var canvas = Common.Canvas("StoryCanvas");
        var sm = Obj("StorySequenceManager", null, typeof(StorySequenceManager), typeof(AudioSource), typeof(AudioSource)).GetComponent<StorySequenceManager>();
        var sources = sm.GetComponents<AudioSource>();
        sm.sfxSource = sources[0]; sm.musicSource = sources[1];
        sm.canvasRect = (RectTransform)canvas.transform;
        foreach (var n in new[] { "Next", "Back", "Restart" })
        {
            var b = Common.Button(canvas, n);
            b.gameObject.AddComponent<CanvasGroup>();
            Set(sm, n.ToLower() + "Button", b);
            Set(sm, n.ToLower() + "ButtonGroup", b.GetComponent<CanvasGroup>());
        }
        var image = UIPrefab("StoryImage", typeof(Image), typeof(ImageElementView));
        Set(image.GetComponent<ImageElementView>(), "icon", image.GetComponent<Image>());
        sm.imageElementPrefab = image;
        sm.textElementPrefab = UIPrefab("StoryText", typeof(TextMeshProUGUI));
        sm.sequence = Asset<StorySequence>("IntroStory");
        sm.sequence.nextSceneName = "Tutorial";
        Step(sm.sequence, "Theme1", "The mine was quiet.", "Mine");
        Step(sm.sequence, "Theme2", "Then the goblins came.", "Goblins");
        Step(sm.sequence, null, "Hold the base, miner!", null);
    }

    // A step: its music (none stops the previous one), a start sound, a text and, where named, an image.
    static void Step(StorySequence seq, string music, string text, string image)
    {
        var s = Asset<StoryStep>("StoryStep" + (seq.steps.Count + 1));
        s.backgroundMusic = music != null ? Clip(music) : null;
        s.stepStartSFX = Clip("Page");
        if (image != null) s.elements.Add(new StoryElement { elementType = StoryElementType.Image, sprite = Sprite(image), stay = 0.5f });
        s.elements.Add(new StoryElement { elementType = StoryElementType.Text, text = text, textSFX = Clip("Typing"), stay = 0.5f, order = 1 });
        seq.steps.Add(s);
    }
}
