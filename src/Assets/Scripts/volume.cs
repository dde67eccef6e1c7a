/*
 * Keeps the speech and music volume tied to whichever slider the screen size selects. While the
 * player is muted or no video is prepared, it silences both sources, hides the slider handles and
 * locks the sliders. Update reacts only when the mute state or globals.bVideoPrepared changes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class volume : MonoBehaviour {
	public AudioSource aSourceSpeak;
	public AudioSource aSourceMusic;
	public Slider AudioSlider;
	public Slider AudioSliderBig;
	public Toggle tglMute;
	public Toggle tglMuteBig;
	public Toggle tglMuteP;
	public Image imgVolumeHandle;
	public Image imgVolumeHandleBig;
	private bool bMuteStateLast				=false;
	private bool bVideoPrepareStateLast		=false;
	private float fAudioPrev				=0.0f;

	public void SetVolumeBySlider(){
		float fVolume=0f;
		if(globals.bGuiSmallScreen){
			fVolume=AudioSliderBig.value;
			fAudioPrev 	= AudioSliderBig.value;
			// Stored as thousandths and truncated: a slider value of 0.4567 becomes 456.
			globals.iVolume	=(int)(AudioSliderBig.value*1000);
		}else{
			fVolume=AudioSlider.value;
			fAudioPrev 	= AudioSlider.value;
			globals.iVolume	=(int)(AudioSlider.value*1000);
		}
		aSourceSpeak.volume	=fVolume;
		aSourceMusic.volume	=fVolume;
		globals.bSettingsNeedSave=true;
	}
	void Start () {}
	void Update () {
		bool bMuted	=false;
		if(globals.bGuiSmallScreen){
			
			// On small screens the toggle depends on orientation; any orientation other than
			// Portrait or LandscapeLeft leaves bMuted false.
			if(DeviceOrientation.Portrait==globals.Orientation){
				bMuted	=tglMuteP.isOn;
			}
			if(DeviceOrientation.LandscapeLeft==globals.Orientation){bMuted=tglMuteBig.isOn;}
		}else{
			bMuted	=tglMute.isOn;
		}
		if((bMuteStateLast == bMuted) && (bVideoPrepareStateLast == globals.bVideoPrepared)){return;}
		if((bMuted) || ( ! globals.bVideoPrepared)){
			imgVolumeHandle		.enabled=false;
			imgVolumeHandleBig	.enabled=false;
			fAudioPrev			=aSourceSpeak.volume;
			aSourceSpeak		.volume=0;
			aSourceMusic		.volume=0;
			AudioSliderBig.interactable=false;
			AudioSlider	.interactable=false;
		}else{
			imgVolumeHandle		.enabled=true;
			imgVolumeHandleBig	.enabled=true;
			aSourceSpeak		.volume=fAudioPrev;
			aSourceMusic		.volume=fAudioPrev;
			AudioSliderBig.interactable =true;
			AudioSlider	.interactable=true;
			// Re-reads the active slider, so the level that ends up applied is the slider's value
			// rather than the saved fAudioPrev.
			SetVolumeBySlider();
		}
		bMuteStateLast=bMuted;
		bVideoPrepareStateLast=globals.bVideoPrepared;
	}
}
