/*
 * On start, replaces the sibling TextMesh text with ArabicFixer's output under the two flags and
 * logs it.
 */
using UnityEngine;
using ArabicSupport;

public class FixArabic3DText : MonoBehaviour {
	public bool showTashkeel=true;
	public bool useHinduNumbers=true;
	// Use this for initialization
	void Start () {
		string txt = ArabicFixer.Fix (gameObject.GetComponent<TextMesh>().text,showTashkeel,useHinduNumbers);
		gameObject.GetComponent<TextMesh>().text = txt;
		Debug.Log(txt);
	}
}
