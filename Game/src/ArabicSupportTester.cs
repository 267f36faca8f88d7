/*
 * On start, finds the active ExpectedFixedText components and has each store ArabicFixer's output
 * for its Unfixed text in Fixed, next to its Expected text.
 */
using UnityEngine;
using ArabicSupport;
using ArabicSupport.Enums;

public class ArabicSupportTester : MonoBehaviour {
	public ExpectedFixedText[] ExpectedTexts=null;
	// Use this for initialization
	void Start () {
		ExpectedTexts=FindObjectsOfType(typeof(ExpectedFixedText)) as ExpectedFixedText[];
		foreach (ExpectedFixedText ExpText in ExpectedTexts) {
			ExpText.Fix();
		}
	}
}

public class ExpectedFixedText:MonoBehaviour{
	[TextArea]
	public string Unfixed;
	[TextArea]
	public string Expected;
	public string Fixed{get;private set;}
	public bool ShowTashkeel;
    public bool UseHinduNumbers = true;

    public void Fix( )
    {
		// Fixed is set only here, so changing the flags takes another call to take effect.
		Fixed = ArabicFixer.Fix( Unfixed, ShowTashkeel,UseHinduNumbers);
	}
}
