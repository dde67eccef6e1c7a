/*
 * Every hour after a five-second delay, posts the local user2.db file as a multipart form to the
 * reporting server held in PlayerPrefs. It does so at most once per twelve hours, and only while
 * globals.bStandalone and globals.bPersonalLicencing are both false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System.IO;

public class uploader : MonoBehaviour {
	void Start () {StartCoroutine(Upload());}
	IEnumerator Upload() {
		int iEpoch=0;
		string sFile=Application.persistentDataPath + "/user2.db";
		yield return new WaitForSeconds(5);
		while(true){
			if( ! globals.bStandalone){
				if( ! globals.bPersonalLicencing){
					iEpoch=PlayerPrefs.GetInt("ReportUpload");
					// 60*60*12 is 43200 seconds. A missing ReportUpload key reads as 0, so the
					// first eligible pass uploads at once.
					if(globals.GetEpoch() -(60*60*12) > iEpoch){
						string sReporting=PlayerPrefs.GetString("Reporting");
						if(""!=sReporting){sReporting=sReporting+"/REPORTING_ENDPOINT_PLACEHOLDER";}
						Debug.Log("reporting server:"+sReporting);
						// An empty Reporting value stays empty and fails this length check, so no
						// request is sent.
						if(10<sReporting.Length){
							List<IMultipartFormSection> formData=new List<IMultipartFormSection>();
							byte[] aBinw=File.ReadAllBytes(sFile);
							formData.Add(new MultipartFormFileSection("file", aBinw, "user2.db","application/x-binary"));
							using (UnityWebRequest www=UnityWebRequest.Post(sReporting, formData)){
								yield return www.SendWebRequest();
								if(www.isNetworkError || www.isHttpError) {
									Debug.Log(www.error);
								}else{
									Debug.Log("Form upload complete!:"+sReporting);
									// Only a successful upload stamps the time; a failed one is
									// tried again on the next hourly pass.
									PlayerPrefs.SetInt("ReportUpload", globals.GetEpoch());
								}
							}
						}
					}
				}
			}
			yield return new WaitForSeconds(60*60);
		}
	}
}
