/*
 * After a five-second delay, fetches a per-OS text file holding a version and a download URL. It
 * shows the update icon when that version differs from Application.version, and updateClick then
 * opens the URL. Update keeps the icon's label translated.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class upgrade : MonoBehaviour {
	public  GameObject goUpdateIcon=null;
	public  Text txtUpgradeLabel=null;
	private string sUrlTarget="";
	private int iPrevLanguage;

	IEnumerator doVersionCheck() {
		string sVersionServer="";
		string[] aFields={""};
		string sVersion	="";
		string sOs	="windows";
		yield return new WaitForSeconds(5);

		if(globals.bStandalone){yield break;}
		string sFileServer="https://downloads.example/latest/"+sOs+".txt";
		Debug.Log(sFileServer);
		using (UnityWebRequest www=UnityWebRequest.Get(sFileServer)){
			yield return www.Send();
			if(www.isNetworkError || www.isHttpError) {
				Debug.Log(www.error);
			}else{
				sVersionServer=www.downloadHandler.text;
				Debug.Log(sVersionServer);
				aFields=sVersionServer.Split(new[] { ' ' });
				// The response must be exactly "version url" separated by one space; any other
				// field count ends the check with no icon.
				if (2 != aFields.Length) {
					Debug.Log ("Invalid reponse");
					yield break;
				}
				if(2 !=aFields.Length){
					Debug.Log("Invalid response format:"+sVersionServer);
					yield break;
				}
				sVersion	=aFields[0];
				sUrlTarget	=aFields[1];
				// This is plain string inequality, so any difference, older or newer, shows the
				// icon: a server "1.4" against an app "1.3" shows it.
				if(sVersion != Application.version){
					Debug.Log("Versions does not match:"+sVersion+":"+Application.version);
					goUpdateIcon.SetActive(true);
				}
			}
		}
	}

	public void updateClick(){
		// Stays empty until a well-formed response arrives, so clicks before then do nothing.
		if(""!=sUrlTarget){
			Application.OpenURL(sUrlTarget);
		}
	}

	void Start () {
		if(!globals.bStandalone){StartCoroutine(doVersionCheck());}
	}

	void Update () {
		if(iPrevLanguage==globals.iSettingsLanguage){return;}
		iPrevLanguage	=globals.iSettingsLanguage;
		txtUpgradeLabel.text=parser.Txt("_UPGRADE_AVAILABLE");
	}
}
