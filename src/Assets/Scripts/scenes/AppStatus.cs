/*
 * On start, caches the small-screen check and sets a 600-second screen sleep timeout.
 */
using UnityEngine;

public class AppStatus : MonoBehaviour {

	void Start() {
		globals.bGuiSmallScreen = globals.isSmallScreen();
		Screen.sleepTimeout=600;
    }



	void OnApplicationFocus(bool hasFocus)
	{
	}

	void OnApplicationPause(bool pauseStatus)
	{
	}
}
