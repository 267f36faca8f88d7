// Objects every scene holds: the tagged camera, the event system, the canvas, and the persistent services the code
// reaches from any scene (scene loader, analytics, achievements); the ones that survive loads destroy their copies.
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Build;

public static class Common
{
    /// <summary>
    /// Builds the camera and event system every scene needs and returns the camera. The health bars
    /// are optional: with healthBars true there are two controllers, Health on the camera and Armor
    /// on an object of its own.
    /// </summary>
    public static GameObject CameraAndEvents(bool healthBars)
    {
        var cam = Obj("Main Camera", null, typeof(Camera), typeof(AudioListener));
        // Unity's Camera.main looks cameras up by the MainCamera tag, so this tag is what lets
        // code find this camera.
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 20, -15);
        cam.transform.rotation = Quaternion.Euler(50, 0, 0);
        if (healthBars)
        {
            HealthBars(cam, cam.GetComponent<Camera>(), "Health", Color.green);
            var armor = Obj("HealthbarArmorController");
            // The armour bars sit on their own tagged object, apart from the health controller on
            // the camera, and draw through the same camera.
            armor.tag = "HealthbarArmorController";
            HealthBars(armor, cam.GetComponent<Camera>(), "Armor", Color.cyan);
        }
        Obj("EventSystem", null, typeof(EventSystem));
        return cam;
    }

    // A health-bar controller drawing one plain profile (ID 0) for the main camera.
    public static GimmeInstancedHealthBars.Runtime.HealthbarController HealthBars(GameObject go, Camera cam, string name, Color color)
    {
        var hc = go.AddComponent<GimmeInstancedHealthBars.Runtime.HealthbarController>();
        hc.cameras.Add(cam);
        // The bars are GPU-instanced, so the material they draw with needs instancing switched on.
        hc.healthbarMaterial = new Material(Shader.Find("Healthbar")) { name = name, enableInstancing = true };
        Fill(go);
        AddProfile(hc, name, color);
        return hc;
    }

    /// <summary>
    /// Both gradient keys hold the same colour and full alpha, so a bar keeps one colour at every
    /// percentage. The background is always black and the foreground is the given colour.
    /// </summary>
    public static void AddProfile(GimmeInstancedHealthBars.Runtime.HealthbarController hc, string name, Color color)
    {
        var profile = Asset<GimmeInstancedHealthBars.Runtime.HealthbarProfile>(name);
        profile.profileName = name;
        profile.percentageGradient = new Gradient();
        profile.percentageGradient.SetKeys(new[] { new GradientColorKey(color, 0), new GradientColorKey(color, 1) }, new[] { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) });
        Build.Set(profile, "backgroundTextureParams", new GimmeInstancedHealthBars.Runtime.HealthbarTextureParams { color = Color.black });
        Build.Set(profile, "foregroundTextureParams", new GimmeInstancedHealthBars.Runtime.HealthbarTextureParams { color = color });
        hc.profiles.Add(profile);
    }

    public static GameObject Canvas(string name)
    {
        // A Screen Space Overlay canvas needs no camera of its own.
        var c = Obj(name, null, typeof(RectTransform), typeof(UnityEngine.Canvas), typeof(CanvasScaler), typeof(GraphicRaycaster));
        c.tag = "MainGamePlayCanvas";
        c.GetComponent<UnityEngine.Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;
        return c;
    }

    public static Button Button(GameObject parent, string name, string text = null)
    {
        var go = Obj(name, parent.transform, typeof(Image), typeof(Button));
        var b = go.GetComponent<Button>();
        b.targetGraphic = go.GetComponent<Image>();
        // The label falls back to the object's name when no text is given.
        Obj("Text", go.transform, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>().text = text ?? name;
        return b;
    }

    // The scene loader (fade image, loading group with progress bar, text, and the tips), analytics and achievements.
    public static void Persistent()
    {
        // Each service is built only while its Instance is null, so calling this in every scene
        // never adds a second one.
        if (SceneLoader.Instance == null)
        {
            var sl = Obj("SceneLoader", null, typeof(RectTransform), typeof(UnityEngine.Canvas));
            var loader = sl.AddComponent<SceneLoader>();
            loader.fadeImage = Obj("Fade", sl.transform, typeof(Image)).GetComponent<Image>();
            var group = Obj("LoadingScreen", sl.transform, typeof(CanvasGroup));
            loader.loadingScreenGroup = group.GetComponent<CanvasGroup>();
            loader.progressBar = Obj("ProgressBar", group.transform, typeof(Slider)).GetComponent<Slider>();
            loader.loadingText = Obj("LoadingText", group.transform, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
            Prefabs.LoadingTips(group);
        }
        if (UnityAnalyticsManager.Instance == null) Fill(Obj("Analytics", null, typeof(UnityAnalyticsManager)), true);
        if (AchievementManager.Instance == null)
        {
            var a = Obj("AchievementManager", null, typeof(AchievementManager)).GetComponent<AchievementManager>();
            a.achievementList = Asset<AchievementObject>("Achievements");
            // Each achievement uses its id as its title and its description too.
            foreach (var id in new[] { "Industrial Revolution", "The Big Boom", "Tutorial" })
                a.achievementList.achievementList.Add(new AchievementData { id = id, title = id, description = id });
            Fill(a.gameObject);
        }
        // AchievementsManager is a separate type from AchievementManager above and is checked on
        // its own.
        if (AchievementsManager.Instance == null) Obj("SteamAchievements", null, typeof(AchievementsManager));
    }
}
