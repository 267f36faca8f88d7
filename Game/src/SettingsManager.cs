/*
 * Builds the options menu from PlayerPrefs and applies each setting to Unity: window mode, quality
 * level, resolution, shadows (by swapping between two URP assets), camera shake, mouse sensitivity
 * and language. Awake fills the language list and applies a saved language, or one derived from
 * the system language. Start restores the other dropdowns and the toggle, applying each saved
 * value before attaching its change listener. Most change handlers apply one setting and write it
 * to PlayerPrefs at once. A language change instead saves the index and reloads scene 0.
 */
using UnityEngine;
using TMPro;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
using System.Collections.Generic;
using I2.Loc;
using System.Linq;
using CartoonFX; // Nécessaire pour accéder à CFXR_Effect

public class SettingsManager : MonoBehaviour
{
    public TMP_Dropdown fullScreenDropdown;
    public TMP_Dropdown resolutionDropdown;
    public TMP_Dropdown graphicsDropdown;
    public TMP_Dropdown shadowsDropdown;

    [Header("URP Assets")]
    public UniversalRenderPipelineAsset shadowsOnAsset;
    public UniversalRenderPipelineAsset shadowsOffAsset;

    public TMP_Dropdown languageDropdown;

    public Slider masterSlider;
    public Slider musicSlider;
    public Slider sfxSlider;

    public Toggle cameraShakeToggle;

    /// <summary>
    /// Fixed 16:9 sizes offered in the resolution dropdown, smallest to largest; SetupResolutions
    /// keeps only those that fit within the monitor's largest mode.
    /// </summary>
    private readonly Resolution[] forcedResolutions = new Resolution[]
    {
        new Resolution { width = 1280, height = 720, refreshRate = 60 },
        new Resolution { width = 1600, height = 900, refreshRate = 60 },
        new Resolution { width = 1920, height = 1080, refreshRate = 60 },
        new Resolution { width = 2560, height = 1440, refreshRate = 60 },
        new Resolution { width = 3200, height = 1800, refreshRate = 60 },
        new Resolution { width = 3840, height = 2160, refreshRate = 60 },
    };

    /// <summary>
    /// Assigned in Awake without checking for an existing one, so it refers to whichever
    /// SettingsManager woke last.
    /// </summary>
    public static SettingsManager instance;
    /// <summary>
    /// Raised just before StartLanguage changes the language dropdown value, so the next
    /// UpdateLanguage call returns early without saving or reloading; that call clears it again.
    /// </summary>
    private bool skipNextLanguageUpdate = false;
    private Dictionary<string, int> logos = new Dictionary<string, int> {
        { "English", 0 },
        { "SCH", 1 },
        { "Chinese", 2 },
        { "Japanese", 3 },
        { "Korean", 4 }
    };

    public float mouseSensitivity = 1f;

    /// <summary>
    /// Filled by SetupResolutions; its indices match the resolution dropdown options, which
    /// ApplyResolution relies on.
    /// </summary>
    private Resolution[] finalResolutions;

    void Awake()
    {
        instance = this;
        // With no saved key GetFloat returns 0 and that value is discarded, so the sensitivity
        // starts at 2000.
        float sens = PlayerPrefs.GetFloat("MouseSensitivity");
        mouseSensitivity = PlayerPrefs.HasKey("MouseSensitivity") ? sens : 2000;

        if (languageDropdown != null)
        {
            // Order must match languageCodes in StartLanguage and UpdateLanguage: dropdown index i
            // selects languageCodes[i], and the system-language switch below and the logo choice
            // use the same indices.
            string[] languageNames = new string[] {
                "繁體中文", // Traditional Chinese
                "简体中文", // Simplified Chinese
                "Dansk", // Danish
                "Nederlands", // Dutch
                "English",
                "Français", // French
                "Deutsch", // German
                "日本語", // Japanese
                "한국어", // Korean
                "Latina", // Latin
                "Português (BR)", // Portuguese (PortugueseBrazil)
                "Português (PT)", // Portuguese (Portugal)
                "Русский", // Russian
                "Español", // Spanish
                "ไทย", // Thai
                "Türkçe" // Turkish
            };

            languageDropdown.ClearOptions();
                languageDropdown.AddOptions(new List<string>(languageNames));
        }

        // The language is applied on wake only when no UIManager instance exists; otherwise the
        // dropdown is filled but its value is left alone here.
        if (languageDropdown != null && UIManager.Instance == null)
        {
            if (PlayerPrefs.HasKey("Language"))
            {
                StartLanguage(PlayerPrefs.GetInt("Language"));
            }
            else
            {
                // Maps the OS language to a dropdown index; for example Portuguese gives 10,
                // Português (BR), and any language not listed gives 9.
                int targetLang = Application.systemLanguage switch
                {
                    SystemLanguage.ChineseTraditional => 0,
                    SystemLanguage.Chinese => 1,
                    SystemLanguage.ChineseSimplified => 1,
                    SystemLanguage.Danish => 2,
                    SystemLanguage.Dutch => 3,
                    SystemLanguage.English => 4,
                    SystemLanguage.French => 5,
                    SystemLanguage.German => 6,
                    SystemLanguage.Japanese => 7,
                    SystemLanguage.Korean => 8,
                    SystemLanguage.Portuguese => 10,
                    SystemLanguage.Russian => 12,
                    SystemLanguage.Spanish => 13,
                    SystemLanguage.Thai => 14,
                    SystemLanguage.Turkish => 15,
                    _ => 9
                };
                StartLanguage(targetLang);
            }
        }

       
    }

    /// <summary>
    /// Saves every change right away, so Awake reads back the last slider position.
    /// </summary>
    public void mouseSensitivitySlider_(float value)
    {
        mouseSensitivity = value;
        PlayerPrefs.SetFloat("MouseSensitivity", mouseSensitivity);
        PlayerPrefs.Save();
        Debug.Log("Mouse Sensitivity set to: " + mouseSensitivity);
    }

    void Start()
    {
        if (AudioManager.Instance != null)
        {
            AudioManager.Instance.SetUIReferences(masterSlider, musicSlider, sfxSlider);
        }

        // This clears and refills the fullscreen and graphics dropdowns before their saved values
        // are set below; the listener is added afterwards so setting them does not save anything.
        SetupDropdowns();

        // --- FULLSCREEN ---
        int savedScreenMode = PlayerPrefs.GetInt("FullScreenMode", Screen.fullScreen ? 1 : 0);
        // 0 selects windowed and 1 full screen; with nothing saved the default comes from the
        // current Screen.fullScreen state.
        fullScreenDropdown.value = savedScreenMode;
        Screen.fullScreen = (savedScreenMode == 1);

        // --- QUALITY ---
        int savedGraphics = PlayerPrefs.GetInt("GraphicsQuality", QualitySettings.GetQualityLevel());
        // The dropdown index goes straight to SetQualityLevel, so the two options pick the first
        // two quality levels in the project list; with nothing saved the current level is used.
        graphicsDropdown.value = savedGraphics;
        QualitySettings.SetQualityLevel(savedGraphics);

        // -- RESOLUTION --
        if (resolutionDropdown != null)
        {
            // Runs after Screen.fullScreen is set above, because ApplyResolution passes the
            // current full-screen flag to SetResolution.
            SetupResolutions();
        }


        // --- SHADOWS (AJOUT) ---
        if (shadowsDropdown != null)
        {
            SetupShadows();
        }

        // --- AJOUT LISTENER ---
        // On ajoute la fonction automatiquement au changement de valeur
        fullScreenDropdown.onValueChanged.AddListener(ApplyFullscreen);

        // --- SETUP CAMERA SHAKE ---
        if (cameraShakeToggle != null)
        {
            // On vérifie si la valeur est sauvegardée (0 = Activé, 1 = Désactivé)
            bool isDisabled = PlayerPrefs.GetInt("CameraShakeDisabled", 0) == 1;

            // On met à jour l'interface du Toggle
            cameraShakeToggle.isOn = !isDisabled;

            // On applique la valeur initiale au moteur
            CFXR_Effect.GlobalDisableCameraShake = isDisabled;

            // On écoute les changements
            cameraShakeToggle.onValueChanged.AddListener(UpdateCameraShake);
        }

    }

    /// <summary>
    /// Labels come from localization keys, so they follow the language active when Start runs.
    /// </summary>
    void SetupDropdowns()
    {
        fullScreenDropdown.ClearOptions();
        fullScreenDropdown.AddOptions(new List<string> { LocalizationManager.GetTranslation("Options/windowed"), LocalizationManager.GetTranslation("Options/fullScreen") });

        graphicsDropdown.ClearOptions();
        graphicsDropdown.AddOptions(new List<string> { LocalizationManager.GetTranslation("Options/lowQuality"), LocalizationManager.GetTranslation("Options/highQuality") });
    }

    void SetupShadows()
    {
        shadowsDropdown.ClearOptions();
        shadowsDropdown.AddOptions(new List<string> { LocalizationManager.GetTranslation("Options/off"), LocalizationManager.GetTranslation("Options/on") });

        // Defaults to 1, shadows on, when nothing is saved.
        int savedShadows = PlayerPrefs.GetInt("ShadowsEnabled", 1); // Par défaut ON (1)
        shadowsDropdown.value = savedShadows;
        shadowsDropdown.RefreshShownValue();

        // The listener is attached only afterwards, so this explicit call is what applies the
        // saved pipeline on startup.
        ApplyShadows(savedShadows);

        shadowsDropdown.onValueChanged.AddListener(ApplyShadows);
    }

    /// <summary>
    /// Bascule entre les deux Pipelines Universels pour activer/désactiver les ombres.
    /// </summary>
    public void ApplyShadows(int value)
    {
        // Only 1 turns shadows on; any other value selects shadowsOffAsset, while the raw value is
        // still what gets saved.
        bool enableShadows = (value == 1); // 1 = ON, 0 = OFF

        if (enableShadows)
        {
            // Both the default pipeline and the current quality level's pipeline are set, because
            // a pipeline assigned to the quality level takes precedence over the default.
            GraphicsSettings.defaultRenderPipeline = shadowsOnAsset;
            QualitySettings.renderPipeline = shadowsOnAsset;
        }
        else
        {
            GraphicsSettings.defaultRenderPipeline = shadowsOffAsset;
            QualitySettings.renderPipeline = shadowsOffAsset;
        }

        PlayerPrefs.SetInt("ShadowsEnabled", value);
        PlayerPrefs.Save();
        Debug.Log("Shadows set to: " + (enableShadows ? "On" : "Off"));
    }

    /// <summary>
    /// Applies and saves the full-screen and quality dropdowns together; passing true to
    /// SetQualityLevel also applies expensive changes such as anti-aliasing.
    /// </summary>
    public void ApplySettings()
    {
        bool isFS = (fullScreenDropdown.value == 1);
        Screen.fullScreen = isFS;
        PlayerPrefs.SetInt("FullScreenMode", isFS ? 1 : 0);

        QualitySettings.SetQualityLevel(graphicsDropdown.value, true);
        PlayerPrefs.SetInt("GraphicsQuality", graphicsDropdown.value);

        PlayerPrefs.Save();
        Debug.Log("Settings applied.");
    }

    // Nouvelle fonction appelée dynamiquement
    public void ApplyFullscreen(int value)
    {
        // value vaut 0 pour Windowed, et 1 pour Fullscreen selon ton frame setup
        bool isFS = (value == 1);

        // Same effect as the full-screen part of ApplySettings, run for each dropdown change
        // through the listener added in Start.
        Screen.fullScreen = isFS;
        PlayerPrefs.SetInt("FullScreenMode", isFS ? 1 : 0);
        PlayerPrefs.Save();

        Debug.Log("Fullscreen mode set to: " + (isFS ? "Fullscreen" : "Windowed"));
    }

    /// <summary>
    /// Applies a language by index without saving it, then moves the dropdown to match.
    /// </summary>
    private void StartLanguage(int targetLang)
    {
        string[] languageNames = new string[] {
                "繁體中文", // Traditional Chinese
                "简体中文", // Simplified Chinese
                "Dansk", // Danish
                "Nederlands", // Dutch
                "English",
                "Français", // French
                "Deutsch", // German
                "日本語", // Japanese
                "한국어", // Korean
                "Latina", // Latin
                "Português (BR)", // Portuguese (PortugueseBrazil)
                "Português (PT)", // Portuguese (Portugal)
                "Русский", // Russian
                "Español", // Spanish
                "ไทย", // Thai
                "Türkçe" // Turkish
            };

        // Indexed like languageNames: each entry is the language name handed to
        // LocalizationManager for the dropdown option at the same position.
        string[] languageCodes = new string[]
        {
            "Chinese",
            "SCH",
            "Danish",
            "Dutch",
            "English",
            "French",
            "German",
            "Japanese",
            "Korean",
            "Latin",
            "PortugueseBrazil",
            "PortuguesePortugal",
            "Russian",
            "Spanish",
            "Thai",
            "Turkish"
        };

        if (targetLang >= 0 && targetLang < languageNames.Length)
        {
            LocalizationManager.CurrentLanguage = languageCodes[targetLang];

            if (LogoLocsManager.Instance)
            {
                // Four languages get their own logo: index 0 gives logo 0, 1 gives 1, 7 gives 2
                // and 8 gives 3; every other valid index, such as 4 for English, gives 4.
                if (targetLang == 0)
                    LogoLocsManager.Instance.UpdateLogo(0);
                else if (targetLang == 1)
                    LogoLocsManager.Instance.UpdateLogo(1);
                else if (targetLang == 7)
                    LogoLocsManager.Instance.UpdateLogo(2);
                else if (targetLang == 8)
                    LogoLocsManager.Instance.UpdateLogo(3);
                else
                    LogoLocsManager.Instance.UpdateLogo(4);
            }
        }
        else
        {
            Debug.LogWarning("Invalid targetLang index, defaulting to English");
            // An out-of-range index falls back to English and logo 5.
            LocalizationManager.CurrentLanguage = "English";
            if (LogoLocsManager.Instance)
                LogoLocsManager.Instance.UpdateLogo(5);
        }

        Debug.Log("[lang] Update Language for: " + languageCodes[targetLang]);

        // TMP_Dropdown raises no change event when the value is unchanged, so the skip flag is
        // raised only when an event will actually follow.
        if (languageDropdown.value != targetLang)
        {
            skipNextLanguageUpdate = true;
            languageDropdown.value = targetLang;
        }
    }

    /// <summary>
    /// Handles a user choice by saving the index and reloading scene 0 rather than switching the
    /// language here; the saved index is applied wherever Awake later reads the Language key.
    /// </summary>
    public void UpdateLanguage(int targetLang)
    {
        if (skipNextLanguageUpdate)
        {
            Debug.Log("try to update but the bool is true !");
            skipNextLanguageUpdate = false;
            return;
        }

        string[] languageCodes = new string[]
        {
            "Chinese",
            "SCH",
            "Danish",
            "Dutch",
            "English",
            "French",
            "German",
            "Japanese",
            "Korean",
            "Latin",
            "PortugueseBrazil",
            "PortuguesePortugal",
            "Russian",
            "Spanish",
            "Thai",
            "Turkish"
        };

        PlayerPrefs.SetInt("Language", targetLang);
        Debug.Log("[lang] Update Language for: " + languageCodes[targetLang]);
        // SceneLoader.Instance is dereferenced directly, so a SceneLoader must exist whenever this
        // runs.
        SceneLoader.Instance.LoadScene(0);
    }

    private void SetupResolutions()
    {
        resolutionDropdown.ClearOptions();

        // Distinct width and height pairs from the display within 0.01 of 16:9 (1.7778) or 16:10
        // (1.6): 1920x1080 gives 1.7778 and stays, 1280x1024 gives 1.25 and is dropped.
        List<Resolution> displayResolutions = Screen.resolutions
        .GroupBy(res => new { res.width, res.height })
        .Select(g => g.First())
        .Where(res => {
            float ratio = (float)res.width / res.height;
            // 16:9 OU 16:10
            bool is16_9 = Mathf.Abs(ratio - 1.7777778f) < 0.01f;
            bool is16_10 = Mathf.Abs(ratio - 1.6f) < 0.01f;
            return is16_9 || is16_10;
        })
        .OrderBy(res => res.width * res.height)
        .ToList();

        // On récupère la résolution la plus haute supportée par l'écran pour savoir où s'arrêter
        Resolution maxSupported = Screen.resolutions.OrderByDescending(res => res.width * res.height).FirstOrDefault();

        // Sécurité si l'écran ne remonte pas de résolution (cas rare)
        if (maxSupported.width == 0)
        {
            // An empty Screen.resolutions makes FirstOrDefault return a zero-size default, so the
            // current resolution becomes the limit.
            maxSupported.width = Screen.currentResolution.width;
            maxSupported.height = Screen.currentResolution.height;
        }

        // 3. Filtrage : On ne garde que les résolutions inférieures ou égales au maximum du moniteur
        finalResolutions = forcedResolutions
            .Where(res => res.width <= maxSupported.width && res.height <= maxSupported.height)
            .ToArray();

        // 4. Affichage dans le Dropdown
        List<string> resOptions = finalResolutions.Select(res => $"{res.width} x {res.height}").ToList();
        // Example: a largest mode of 1920x1200 keeps 1280x720, 1600x900 and 1920x1080; 2560x1440
        // is too wide and too tall.
        resolutionDropdown.AddOptions(resOptions);

        // 5. Gestion de la sauvegarde et sélection
        int savedWidth = PlayerPrefs.GetInt("ResolutionWidth", Screen.currentResolution.width);
        int savedHeight = PlayerPrefs.GetInt("ResolutionHeight", Screen.currentResolution.height);

        // Matched on width and height only; with nothing saved the current screen size is looked
        // up, giving -1 if it is not one of the fixed sizes.
        int savedIndex = System.Array.FindIndex(finalResolutions, r => r.width == savedWidth && r.height == savedHeight);

        // Si la résolution sauvegardée n'est plus valide (ex: changement de moniteur), on prend une résolution moyenne (index 2 = 1080p souvent)
        if (savedIndex == -1) savedIndex = Mathf.Min(2, finalResolutions.Length - 1);
        // With three or more entries the fallback is index 2 (1920x1080), with two it is 1, and
        // with none Min gives -1, so the method stops with the dropdown empty and the resolution
        // unchanged.
        if (savedIndex < 0) return;

        resolutionDropdown.value = savedIndex;
        resolutionDropdown.RefreshShownValue();

        // Application immédiate
        ApplyResolution(savedIndex);
    }

    public void ApplyResolution(int resolutionIndex)
    {
        // resolutionIndex must be a valid index into finalResolutions, which exists only after
        // SetupResolutions has run.
        Resolution res = finalResolutions[resolutionIndex];

        Screen.SetResolution(res.width, res.height, Screen.fullScreen, res.refreshRate);

        // Sauvegarde
        PlayerPrefs.SetInt("ResolutionWidth", res.width);
        PlayerPrefs.SetInt("ResolutionHeight", res.height);
        // The refresh rate is saved too, but only width and height are read back when choosing the
        // dropdown entry.
        PlayerPrefs.SetInt("ResolutionRefresh", res.refreshRate);
        PlayerPrefs.Save();
    }

    public void UpdateCameraShake(bool isOn)
    {
        // Mise à jour statique immédiate dans le moteur
        bool isDisabled = !isOn;
        // The static flag affects all CFXR_Effect camera shake at once; the stored key is
        // inverted, with 1 meaning disabled.
        CFXR_Effect.GlobalDisableCameraShake = isDisabled;

        // Sauvegarde
        PlayerPrefs.SetInt("CameraShakeDisabled", isDisabled ? 1 : 0);
        PlayerPrefs.Save();

        Debug.Log("Camera Shake " + (isOn ? "Enabled" : "Disabled"));
    }
}
