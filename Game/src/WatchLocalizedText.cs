/*
 * Keeps a TextMeshPro label's font matched to the current I2 Localization language. Start caches
 * the text component and sets the font once. Update compares the text each frame with the last
 * value seen and picks the font again only when the text changes. The fonts come from the
 * AudioManager instance.
 */
using UnityEngine;
using TMPro;
using Libra.Common;

public class WatchLocalizedText : MonoBehaviour
{
    private string lastText;
    private TextMeshProUGUI tmp;
    private FixArabicTextMeshPro toFixArabic;

    void Start()
    {
        tmp = GetComponent<TextMeshProUGUI>();
        if (tmp != null)
            lastText = tmp.text;
        toFixArabic = GetComponent<FixArabicTextMeshPro>();
        
        UpdateFont();//설정언어에 맞게 폰트 체인지
    }

    /// <summary>
    /// Records a new text and fits the font to the language again.
    /// </summary>
    void Update()
    {
        // A language switch alone does not update the font; it follows only once the text itself
        // changes.
        if (tmp != null && tmp.text != lastText)
        {
            lastText = tmp.text;
            OnTextChanged();
        }
    }

    private void OnTextChanged()
    {
        UpdateFont();
    }

    /// <summary>
    /// Each listed language code picks its font and returns, and any other language falls through
    /// to englishFont; tmp must be non-null here.
    /// </summary>
    private void UpdateFont()
    {
        var lang = I2.Loc.LocalizationManager.CurrentLanguage;

        if (lang == "SCH")
        {
            tmp.font = AudioManager.Instance.scFont;
            return;
        }

        if (lang == "TCH")
        {
            tmp.font = AudioManager.Instance.tcFont;
            return;
        }

        // "Chinese" uses tcFont, the same as TCH.
        if (lang == "Chinese")
        {
            tmp.font = AudioManager.Instance.tcFont;
            return;
        }

        if (lang == "Japanese")
        {
            tmp.font = AudioManager.Instance.japaneseFont;
            return;
        }
        if (lang == "Korean")
        {
            tmp.font = AudioManager.Instance.koreanFont;
            return;
        }
        if (lang == "Thai")
        {
            tmp.font = AudioManager.Instance.thaiFont;
            return;
        }


        //english
        tmp.font = AudioManager.Instance.englishFont;
    }
}
