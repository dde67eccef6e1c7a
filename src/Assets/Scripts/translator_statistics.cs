/*
 * Sets the statistics screen's column titles, time-frame scale options, search button, date-range
 * captions and HR view captions from parser.Txt. It refreshes only when globals.iSettingsLanguage
 * differs from the index stored in iPrevLanguage.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class translator_statistics : MonoBehaviour {

	public Text txtTitleDays;
	public Text txtTitleExCount;
	public Text txtTitleAvg;
	public Text txtScaleCap;
	public Text txtScale7d;
	public Text txtScale30d;
	public Text txtScale6m;
	public Text txtScale12m;
	public Text txtSearchButton;
	public Text txtCaptionBegin;
	public Text txtCaptionEnd;
	public Text txtHrCaptionPersonal;
	public Text txtHrCaptionCompany;
	public Text txtHrCaptionUsers;
	public Text txtSelectDepartment;
	int iPrevLanguage;
	void Start () {}
	void Update () {
		if(iPrevLanguage==globals.iSettingsLanguage){return;}
		// Stored before the assignments, so if one of them fails it is not retried until the
		// language changes again.
		iPrevLanguage	=globals.iSettingsLanguage;
		txtScaleCap		.text	=parser.Txt("_TIME_FRAME");
		txtTitleDays	.text	=parser.Txt("_DAYS");
		txtTitleExCount	.text	=parser.Txt("_TOTAL");
		txtTitleAvg		.text	=parser.Txt("_AVERAGE");
		txtScale7d		.text	=parser.Txt("_7_DAYS");
		txtScale30d		.text	=parser.Txt("_30_DAYS");
		txtScale6m		.text	=parser.Txt("_6_MONTHS");
		txtScale12m		.text	=parser.Txt("_12_MONTHS");
		txtSearchButton	.text	=parser.Txt("_SEARCH");
		// The range captions use _FROM and _TO, while the settings screen uses _TILL for its end
		// time.
		txtCaptionBegin	.text	=parser.Txt("_FROM");
		txtCaptionEnd	.text	=parser.Txt("_TO");
		txtHrCaptionPersonal	.text	=parser.Txt("_PERSONAL");
		txtHrCaptionCompany		.text	=parser.Txt("_OUR_COMPANY");
		txtHrCaptionUsers		.text	=parser.Txt("_USERS");
		txtSelectDepartment		.text	=parser.Txt("_SELECT_DEPARTMENT");
	}
}
