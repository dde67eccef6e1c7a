using UnityEngine;

using UnityEngine.UI;


public class DownloadProgress : MonoBehaviour 
{

	public Text txtPercentage;

	// Use this for initialization
	void Start () 
	{

	}

	// Update is called once per frame
	void Update ()
	{
		// Zero or negative progress blanks the label instead of showing 0%.
		if ( 0 < globals.iDownloadProgress ){
			txtPercentage.text = globals.iDownloadProgress.ToString() + "%";
		}else{
			txtPercentage.text = "";
		}

	}

}
