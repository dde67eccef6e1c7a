/*
 * Sets the player's tooltip texts from parser.Txt lookups in Update, picking the subtitle, mute
 * and favourites captions from the current state of their toggles.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class translator_player : MonoBehaviour {

	int iPrevLanguage;
	public Text txtTooltipPlay;
	public Text txtTooltipStop;
	public Text txtTooltipPause;
	public Text txtTooltipReplay;
	public Text txtTooltipSubtitles;
	public Text txtTooltipMute;
	public Text txtTooltipFavourites;
	public Toggle tglSubtitles;
	public Toggle tglMute;
	public Toggle tglFavourites;
	void Update () {
		// Skips the refresh whenever globals.iSettingsLanguage equals iPrevLanguage, which keeps
		// its default of 0 in this class.
		if(iPrevLanguage==globals.iSettingsLanguage){return;}
		txtTooltipPlay.text			=parser.Txt("_PLAY");
		txtTooltipStop.text			=parser.Txt("_STOP2");
		txtTooltipPause.text		=parser.Txt("_PAUSE");
		txtTooltipReplay.text		=parser.Txt("_REPLAY");
		// The toggle-dependent captions come from tglSubtitles, tglMute and tglFavourites as they
		// stand at the moment this refresh runs.
		if(!tglSubtitles.isOn){txtTooltipSubtitles.text	=parser.Txt("_SUBTITLES_OFF");}
		else{txtTooltipSubtitles.text	=parser.Txt("_SUBTITLES_ON");}
		if(tglMute.isOn){txtTooltipMute.text		=parser.Txt("_MUTE");}
		else{txtTooltipMute.text		=parser.Txt("_SOUND_ON");}
		if(!tglFavourites.isOn){txtTooltipFavourites.text		=parser.Txt("_REMOVE_FROM_FAVOURITES");}
		else{txtTooltipFavourites.text		=parser.Txt("_ADD_TO_FAVOURITES");}
	}
}
