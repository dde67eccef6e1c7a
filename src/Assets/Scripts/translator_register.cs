/*
 * Sets the activation screen's title, back-button and confirmation captions from parser.Txt when
 * the language index changes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class translator_register : MonoBehaviour {

	/// <summary>
	/// Starts at 999 so the first Update fills the texts, unless globals.iSettingsLanguage is
	/// itself 999.
	/// </summary>
	int iSettingsLanguagePrev = 999;

	public Text txtTopic;
	public Text txtBackButton;
	public Text txtConfirmEmail;
	public Text txtConfirmLic;
	void Start () {}
	void Update () {
		if(iSettingsLanguagePrev==globals.iSettingsLanguage){return;}
		iSettingsLanguagePrev=globals.iSettingsLanguage;
		txtTopic		.text	=parser.Txt("_ACTIVATION");
		txtBackButton	.text	=parser.Txt("_BACK");
		txtConfirmEmail	.text	=parser.Txt("_CONFIRM_EMAIL_ADDRESS");
		txtConfirmLic	.text	=parser.Txt("_CONFIRM");
	}
}
