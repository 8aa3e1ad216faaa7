/*
 * Shows a localized string on the sibling SuperTextMesh and redraws it when the current language
 * changes. Start and SetNewText render once, and Update polls the language every frame and
 * re-renders whenever it differs from the one last seen.
 */
using UnityEngine;
using I2.Loc;

[RequireComponent(typeof (SuperTextMesh))]
public class OS1LocalizedText : MonoBehaviour {

	SuperTextMesh _stm;
	public string textPrefix;
	public string _textID;
	string _lastLanguage;
	public bool toUpper;

	// Use this for initialization
	void Start () {
		_lastLanguage = LocalizationManager.CurrentLanguage;
		if(_stm == null){
			_stm=GetComponent<SuperTextMesh>();
		}
		if(_textID!=string.Empty)
			UpdateText();
	}
	
	// Update is called once per frame
	void Update () {
		if(LocalizationManager.CurrentLanguage!= _lastLanguage){
			_lastLanguage = LocalizationManager.CurrentLanguage;
			UpdateText();
		}
	}

	public void SetNewText(string t){
		_textID=t;
		UpdateText();
	}

	void UpdateText(){
		if(_stm==null)
			_stm=GetComponent<SuperTextMesh>();
		string loc;
		string ll = Utils.GetLoc(_textID);
		// When the lookup returns null or empty, the raw ID itself is shown.
		if(ll == string.Empty || ll == null){
			loc = _textID;
		}else{
			loc = ll;
		}
		loc = loc.Replace("<<",string.Empty);
		loc = loc.Replace(">>",string.Empty);
		loc = loc.Replace("▼","\x1F");

		// Uppercasing happens before the prefix is added, so textPrefix keeps its own case.
		if(toUpper) loc= loc.ToUpper();

		_stm.text = textPrefix+loc;
		_stm.Rebuild();
	}

	void Reset(){
		_stm = GetComponent<SuperTextMesh>();
	}
}
