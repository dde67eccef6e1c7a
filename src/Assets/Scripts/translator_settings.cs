/*
 * Fills every caption of the settings screen from parser.Txt: timing presets, weekday names,
 * shuffle options, exercise groups, encoding quality, music and the licence line. Update runs the
 * full refresh only when globals.iSettingsLanguage differs from iPrevLanguage. It records the new
 * index only after every text is set.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class translator_settings : MonoBehaviour {

	public Text txtQuality;
	public Text txtQualityLow;
	public Text txtQualityMedium;
	public Text txtQualityHigh;
	public Text txtQualityH264;

	public Text txtMusic;

	public Text txtTiming30;
	public Text txtTiming45;
	public Text txtTiming60;
	public Text txtTiming75;
	public Text txtTiming90;
	public Text txtTiming120;
	public Text txtTimingOwn;
	public Text txtTimingOff;
	public Text txtTimingCap;
	public Text txtTimingCapOwnTimes;
	public Text txtRandomCap;
	public Text txtRandomFavourites;
	public Text txtRandomGroups;
	public Text exGroup1;
	public Text exGroup2;
	public Text exGroup3;
	public Text exGroup4;
	public Text exGroup5;
	public Text exGroup6;
	public Text exGroup7;
	public Text exGroup8;
	public Text exGroup9;
	public Text exGroup10;
	public Text exGroup11;
	public Text exGroup12;
	public Text exGroup13;
	public Text exGroup14;
	public Text exGroup15;
	public Text txtTooltipRandom;
	public Text txtContinue;
	public Text txtLicValid;
	public Text txtTiming;
	public Text txtTimingFrom;
	public Text txtTimingTo;
	public Text txtTimingDayMo;
	public Text txtTimingDayTo;
	public Text txtTimingDayWe;
	public Text txtTimingDayThu;
	public Text txtTimingDayFri;
	public Text txtTimingDaySat;
	public Text txtTimingDaySun;
	/// <summary>
	/// Starts at 0, so with language index 0 at startup no refresh runs until the index changes.
	/// </summary>
	int iPrevLanguage;

	void Update () {
		if(iPrevLanguage==globals.iSettingsLanguage){return;}
		txtTiming30	.text	=parser.Txt("_30_MIN");
		txtTiming45	.text	=parser.Txt("_45_MIN");
		txtTiming60	.text	=parser.Txt("_60_MIN");
		txtTiming75	.text	=parser.Txt("_75_MIN");
		txtTiming90	.text	=parser.Txt("_90_MIN");
		txtTiming120.text	=parser.Txt("_120_MIN");
		txtTimingOwn.text	=parser.Txt("_CUSTOMISE");
		txtTimingOff.text	=parser.Txt("_TIMING_OFF");
		txtTimingCap.text	=parser.Txt("_TIME");
		txtTimingCapOwnTimes.text	=parser.Txt("_OWN_TIMES");
		txtRandomCap.text	=parser.Txt("_SHUFFLE_PLAYLIST");
		txtRandomFavourites.text	=parser.Txt("_USE_YOUR_OWN_FAVOURITES");
		txtRandomGroups.text	=parser.Txt("_USE_THE_EXERCISE_SECTIONS");
		exGroup1.text		=parser.Txt("_NECK_AND_SHOULDER");
		exGroup2.text		=parser.Txt("_UPPER_BODY");
		exGroup3.text		=parser.Txt("_LOWER_BACK");
		exGroup4.text		=parser.Txt("_FULL_BODY");
		exGroup5.text		=parser.Txt("_FOREARMS");
		exGroup6.text		=parser.Txt("_EYES");
		exGroup7.text		=parser.Txt("_SPORT");
		exGroup8.text		=parser.Txt("_PILATES");
		exGroup9.text		=parser.Txt("_WARM_UP");
		exGroup10.text		=parser.Txt("_TRAVEL_JOB");
		exGroup11.text		=parser.Txt("_YOUTH");
		exGroup12.text		=parser.Txt("_EQUIPMENT");
		exGroup13.text		=parser.Txt("_BRAIN");
		exGroup14.text		=parser.Txt("_ERGONOMICS");
		exGroup15.text		=parser.Txt("_VOICE_MAINTENANCE");
		// The random tooltip always takes the _SELECT_3_OWN_FAVOURITES key, whichever shuffle
		// option is chosen.
		txtTooltipRandom.text	=parser.Txt("_SELECT_3_OWN_FAVOURITES");
		txtContinue.text	=parser.Txt("_CONTINUE");

		txtTiming			.text	=parser.Txt("_TIMING");
		txtTimingFrom		.text	=parser.Txt("_FROM");
		txtTimingTo			.text	=parser.Txt("_TILL");
		txtTimingDayMo		.text	=parser.Txt("_MON");
		// txtTimingDayTo takes the Tuesday key; the end-time caption is txtTimingTo, set from
		// _TILL above.
		txtTimingDayTo		.text	=parser.Txt("_TUE");
		txtTimingDayWe		.text	=parser.Txt("_WED");
		txtTimingDayThu		.text	=parser.Txt("_THU");
		txtTimingDayFri		.text	=parser.Txt("_FRI");
		txtTimingDaySat		.text	=parser.Txt("_SAT");
		txtTimingDaySun		.text	=parser.Txt("_SUN");

		txtQualityH264		.text	=parser.Txt("_H264");
		txtQuality			.text	=parser.Txt("_ENCODING_QUALITY");
		txtQualityLow		.text	=parser.Txt("_ENCODING_QUALITY_LOW");
		txtQualityMedium	.text	=parser.Txt("_ENCODING_QUALITY_MEDIUM");
		txtQualityHigh		.text	=parser.Txt("_ENCODING_QUALITY_HIGH");
		txtMusic			.text	=parser.Txt("_MUSIC");

		// An unset licence date, default(DateTime), shows the invalid-licence message instead of a
		// date.
		if(globals.dtLicenceValid == default(System.DateTime)){
			txtLicValid	.text	=parser.Txt("_INVALID_LICENSE_KEY");
		}
		else{
			string sTmp="";
			// Builds day.month.year with no zero padding: day 5 and month 3 give "5.3." followed
			// by the year.
			sTmp=globals.dtLicenceValid.Day.ToString()+"."+globals.dtLicenceValid.Month.ToString()+"."+globals.dtLicenceValid.Year.ToString();
			// The date is appended straight after the translated text with no separator. Because
			// this runs only on a language change, a later change to globals.dtLicenceValid is not
			// shown until the language changes again.
			txtLicValid	.text	=parser.Txt("_LICENSE_VALID_UNTIL")+sTmp;
		}

		// Recorded last, so if any assignment above throws, iPrevLanguage stays unchanged and the
		// whole refresh runs again next frame.
		iPrevLanguage	=globals.iSettingsLanguage;
	}
}
