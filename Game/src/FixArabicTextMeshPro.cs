/*
 * On start, passes the sibling TextMeshProUGUI text through ArabicFixer with the two flags, writes
 * the result back and logs it.
 */
using UnityEngine;
using ArabicSupport;
using TMPro;

public class FixArabicTextMeshPro : MonoBehaviour
{
    public bool showTashkeel = true;
    public bool useHinduNumbers = true;
    // Use this for initialization
    void Start()
    {
        string txt = ArabicFixer.Fix(gameObject.GetComponent<TextMeshProUGUI>().text, showTashkeel, useHinduNumbers);
        gameObject.GetComponent<TextMeshProUGUI>().text = txt;
        Debug.Log(txt);
    }
}
