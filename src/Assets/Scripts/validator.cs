/*
 * Watches a time text each frame and, when it changes, checks it as hours and minutes. It colours
 * the input field white when the time is valid and red when not. Only a valid time makes the
 * settings object apply the change.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class validator : MonoBehaviour {
	public  Text txtTime;
	public  InputField ifTextField;
	
	private string sTextPrev="";

	public  settings objSettings;
	void SetState(bool bState){
		if(bState){
			ColorBlock col				=ifTextField.colors;
			col.normalColor				=new Color32(255,255,255,255);
			col.highlightedColor		=new Color32(255,255,255,255);
			ifTextField.colors			=col;
		}else{
			ColorBlock col				=ifTextField.colors;
			col.normalColor				=new Color32(248, 80, 80,255);
			col.highlightedColor		=new Color32(248, 80, 80,255);
			ifTextField.colors			=col;
			return;
		}
		return;
	}
	public bool TimeValidate(string sTime){
		string[] aFields={""};
		string sBeginMin	="";
		int iBeginHour		=0;
		int iBeginMin		=0;
		// Accepts ":" or "." as the separator. "7:05" splits into "7" and "05" and passes; "7:5"
		// fails the two-digit minute check, "24:00" fails the hour range, and an empty string
		// yields one field.
		sTime=sTime.Replace(":",".");
		aFields=sTime.Split(new[] { '.' });
		if(2   != aFields.Length){		return false;}
		string	sBeginHour	=aFields[0];
		sBeginMin	=aFields[1];
		if(!Int32.TryParse(sBeginHour,	out iBeginHour)){	return false;}
		if(!Int32.TryParse(sBeginMin,	out iBeginMin)){	return false;}
		if(2 !=sBeginMin.Length){											return false;}
		if(0 >iBeginHour || 23<iBeginHour){									return false;}
		if(0 >iBeginMin || 59 <iBeginMin){									return false;}
		return true;
	}
	void Start() {}
	void Update() {
		// sTextPrev starts empty, so an empty initial text triggers nothing, and each new text is
		// checked once.
		if(null!=txtTime && sTextPrev != txtTime.text){
			if(TimeValidate(txtTime.text)){
				SetState(true);
				objSettings.SettingsChange();
			}else{
				SetState(false);
			}
			sTextPrev	=txtTime.text;
		}
	}
}
