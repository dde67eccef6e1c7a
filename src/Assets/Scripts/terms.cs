/*
 * Handles license registration, renewal and subscription purchase through UnityWebRequest
 * coroutines, writing the results into shared globals and PlayerPrefs. Start launches an hourly
 * reporting-status poll, which also starts a daily departments fetch. AcceptTerms either advances
 * the program state or starts the license refresh loop. Replies beginning with "lic:" supply the
 * new globals.sSettingsLicCode, and program flow is steered by writing globals.iProgramState.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class terms : MonoBehaviour
{


	/// <summary>
	/// Holds the last server reply text from the confirm tasks, or "status:pinok" once a PIN reply
	/// carried a license code; it also holds the failure text after a purchase.
	/// </summary>
	public string sServerResponseMessage="";

	public string sError="";

	/// <summary>
	/// The confirm tasks set this to 2 while a request runs, 3 after a network or HTTP error and 1
	/// once a reply has arrived.
	/// </summary>
	public int iServerResponse;

	public int iServerResponsePrev;

	public Toggle tglAccept;

	public InputField inputSettingsLic;

	private string sPinPrev;

	private string sEmailPrev="";

	private string sPinPrevP;

	private string sEmailPrevP="";

	private bool bStatus;

	public Text txtLicEndMessage;

	public GameObject goContentRegister;

	public GameObject goContentExpired;

	public GameObject goButtonBuy;

	public iap Iap;

	private int iState=1;

	private int iStatePrev;

	private int iLanguagePrev;

	private void Awake()
	{
		globals.SetLicMode();
	}


	public void ConfirmEmail()
	{
	}
	public void ConfirmEmailP()
	{
	}
	IEnumerator ConfirmEmailTask(string sEmail)
	{
		iServerResponse=2;
		string sUrl="https://admin.vendor.example/public/register_email.php?email="+WWW.EscapeURL(sEmail)+"&language="+globals.iSettingsLanguage.ToString()+"&version=3.2";
		Debug.Log(sUrl);
		UnityWebRequest www = UnityWebRequest.Get(sUrl);
		yield return www.Send();
		if (www.isNetworkError || www.isHttpError) {
			Debug.Log(www.error);
			sError=www.error;
			iServerResponse=3;
		}
		else {
			Debug.Log(www.downloadHandler.text);
			sServerResponseMessage=www.downloadHandler.text;
			iServerResponse=1;
		}
	}

	public void ConfirmPin()
	{
	}
	public void ConfirmPinP()
	{
	}
	IEnumerator ConfirmPinTask(string sEmail,string sPin)
	{
		iServerResponse=2;
		string sUrl="https://admin.vendor.example/public/register_email.php?email="+WWW.EscapeURL(sEmail)+"&pin="+WWW.EscapeURL(sPin)+"&language="+globals.iSettingsLanguage.ToString();
		Debug.Log(sUrl);
		UnityWebRequest www = UnityWebRequest.Get(sUrl);
		yield return www.Send();
		if (www.isNetworkError || www.isHttpError) {
			Debug.Log(www.error);
			sError=www.error;
			iServerResponse=3;
		}
		else {
			string sMessage="";
			Debug.Log(www.downloadHandler.text);
			iServerResponse=1;
			sMessage=www.downloadHandler.text;
			// The 30-character code after the "lic:" prefix is taken from index 4 to 33; any other
			// reply is passed on unchanged.
			if("lic:"==sMessage.Substring(0,4))
			{
				sServerResponseMessage="status:pinok";
				globals.sSettingsLicCode=sMessage.Substring(4,30);
				Debug.Log(globals.sSettingsLicCode);
				globals.bSettingsNeedLoad=true;
			}
			else
			{
				sServerResponseMessage=www.downloadHandler.text;
			}
		}
	}

	public void Back()
	{
		globals.iProgramState=(int)globals.programState.language;
	}

public void AcceptTerms()
	{
		// Records which terms revision was accepted, shows the current code in the settings field
		// and flags the settings for saving.
		PlayerPrefs.SetInt("EulaRev",globals.iEulaRev);
		inputSettingsLic.text=globals.sSettingsLicCode;
		globals.bSettingsNeedSave=true;

		// A license already known to be valid moves straight to state 2; otherwise the refresh
		// loop decides the state.
		if(globals.bLicOk)
		{
			globals.iProgramState=2;
			//supposse that license is ok
		}
		else
		{
			//This starts update task automatically
			UpdateLicense(globals.sSettingsLicCode);
		}

	}

	/// <summary>
	/// Looks up a current-user registry value under the WOW6432Node path first, and under the plain
	/// software path when that lookup yields the empty default.
	/// </summary>
	string GetRegKeyCU(string sValue)
	{
		string sRegKey="";
		sRegKey = "SOFTWARE\\WOW6432Node\\BREAK PRO\\BREAK PRO\\";
		string sKey=(string)Microsoft.Win32.Registry.GetValue("HKEY_CURRENT_USER\\"+sRegKey, sValue, ""); 
		if(""==sKey)
		{
			sRegKey = "SOFTWARE\\BREAK PRO\\BREAK PRO\\";
			sKey=(string)Microsoft.Win32.Registry.GetValue("HKEY_CURRENT_USER\\"+sRegKey, sValue, "");
		} 
		
		return sKey;
	}

	/// <summary>
	/// Returns a 30-character registry license code or an empty string. Per-user MSI packages get
	/// an empty string; other values of the wrong length are discarded.
	/// </summary>
	public string GetPkgLic()
	{
		string sLic="";
		string sPkg = GetRegKeyCU("pkgtype");
		if("pkg_msi_user" == sPkg)
		{
			return "";
		}
		sLic=GetRegKeyCU("regkey");
		if(30 != sLic.Length)
		{
			sLic=globals.GetRegKeyLM("regkey");
		}
		if(30 != sLic.Length)
		{
			sLic="";
		}
		return sLic;
	}

	// Use this for initialization
	void Start () {
		StartCoroutine(UpdateReportingStatus());
	}
	
	// Update is called once per frame
	void Update () {
		if(globals.iSettingsLanguage!=iLanguagePrev)
		{
			iLanguagePrev=globals.iSettingsLanguage;
			iState=1; //Required for updating language
		}
	}

	public void UpdateLicense(string sLic)
	{
		StartCoroutine(UpdateLicenseTask(sLic));
	}
	/// <summary>
	/// Polls the refresh endpoint. Network errors and expired licenses retry after 10 seconds; an
	/// invalid code, a non-license reply or a valid license ends the loop.
	/// </summary>
	IEnumerator UpdateLicenseTask(string sLic)
	{
		bool bLicCheckActive=true;
		while(bLicCheckActive)
		{
			iServerResponse=2;
			string sUrl="https://admin.vendor.example/public/register_lic.php?action=refresh&lic="+WWW.EscapeURL(sLic)+"&apiversion=341";
			Debug.Log(sUrl);
			txtLicEndMessage.text="Otetaan yhteys palvelimeen";
			UnityWebRequest www = UnityWebRequest.Get(sUrl);
			yield return www.Send();
			if (www.isNetworkError || www.isHttpError) {
				txtLicEndMessage.text="Yhteyttä palvelimeen ei saatu tarkista verkkoyhteys ja yritä uudestaan ("+www.error+")";
				Debug.Log(www.error);
			}
			else {
				string sMessage="";
				sMessage=www.downloadHandler.text;
				Debug.Log(sMessage);
				// Expected layout: "lic:" at 0–3, the code at 4–33, and 12 characters from index
				// 35 compared with "type=company". Anything else there is stored as personal.
				if("lic:"==sMessage.Substring(0,4))
				{
					globals.sSettingsLicCode=sMessage.Substring(4,30);
					Debug.Log(globals.sSettingsLicCode);
					if("type=company"==sMessage.Substring(35,12))
					{
						PlayerPrefs.SetString("lictype","company");
						Debug.Log("lictype: company");
					}
					else
					{
						PlayerPrefs.SetString("lictype","personal");
						Debug.Log("lictype: personal");
					}
					// A default DateTime is treated as an invalid code; otherwise the returned end
					// date is compared with the local clock.
					System.DateTime dtEnd = globals.LicenceValidate(globals.sSettingsLicCode);
					if(new System.DateTime()==dtEnd)
					{
						//Invalid license
						globals.iProgramState=1;
						Debug.Log("Invalid License");
						txtLicEndMessage.text="Invalid License";
						bLicCheckActive=false;
					}
					else if(System.DateTime.Now>dtEnd)
					{
						//Expired
						Debug.Log("license is expired");
						// State 9 is set, and the loop keeps polling every 10 seconds until the
						// reply changes.
						globals.iProgramState=9;
					}
					else
					{
						//valid license!
						Debug.Log("license is updated and valid");
						txtLicEndMessage.text="Lisenssi uusittu";
						globals.bSettingsNeedSave=true;
						globals.bSettingsNeedLoad=true;
						globals.bLicOk=true;
						globals.iProgramState=4;
						bLicCheckActive=false;
					}
				}
				else
				{
					globals.iProgramState=1;
					txtLicEndMessage.text=sMessage;
					bLicCheckActive=false;
				}
			}
			if(bLicCheckActive)
			{
				Debug.Log("10 sec lic check delay");
				yield return new WaitForSeconds(10.0f);
			}
		}
	}


	/// <summary>
	/// Fetches the department list every 86400 s (24 h) and caches it. The URL is built once from
	/// the first 20 code characters, so the code needs at least that length.
	/// </summary>
	IEnumerator  UpdateReportingDepartments()
	{

		string sLic = globals.sSettingsLicCode.Substring(0,20);
		string sUrl="https://admin.vendor.example/public/departments.php?input="+sLic;
		while(true)
		{
			UnityWebRequest www = UnityWebRequest.Get(sUrl);
			yield return www.Send();
			if (www.isNetworkError || www.isHttpError) {
				Debug.Log(www.error);
			}
			else {
				Debug.Log(www.downloadHandler.text);
				globals.sDepartments=www.downloadHandler.text;
				PlayerPrefs.SetString("Departments", globals.sDepartments);
			}

		yield return new WaitForSeconds(86400.0f);
		}
	}

	//Loads every hour current time and gets reporting status. This only for non standalone versions
	IEnumerator UpdateReportingStatus()
	{

		int iCheckTime=0;

		iServerResponse=2;

		StartCoroutine(UpdateReportingDepartments());

		//Wait for license load
		yield return new WaitForSeconds(20.0f);
		// The standalone flag is rechecked each hour; when it is set, no polling happens after the
		// 20-second wait.
		while(!globals.bStandalone)
		{	
			iCheckTime=PlayerPrefs.GetInt("ReportingCheck");
			// A missing key reads as 0. A check runs when GetEpoch() exceeds the stored time by
			// more than 1, and that time only advances on a usable reply.
			if(globals.GetEpoch()-1>iCheckTime)
			{
				string sUrl="https://admin.vendor.example/public/register_lic.php?action=refresh&lic="+WWW.EscapeURL(globals.sSettingsLicCode)+"&apiversion=341";
				Debug.Log(sUrl);
				UnityWebRequest www = UnityWebRequest.Get(sUrl);
				yield return www.Send();
				if (www.isNetworkError || www.isHttpError) {
					Debug.Log(www.error);
				}
				else {
					string sMessage="";
					sMessage=www.downloadHandler.text;
					Debug.Log(sMessage);
					if("lic:"==sMessage.Substring(0,4))
					{
						// The reply must split on commas into exactly three parts. A third part
						// longer than 10 characters is stored with a fresh check time, and a
						// shorter one clears it.
						string[] sparams=sMessage.Split(new string[] { "," , ","}, System.StringSplitOptions.None);
						if(3==sparams.Length)
						{
							Debug.Log(sparams[2]);
							string s3 = sparams[2];
							if(s3.Length>10)
							{
								Debug.Log(s3);
								PlayerPrefs.SetString("Reporting",s3);
								PlayerPrefs.SetInt("ReportingCheck",globals.GetEpoch());								
							}
							else
							{
								PlayerPrefs.SetString("Reporting","");
							}
						}
					}
					else
					{
						PlayerPrefs.SetString("Reporting","");
					}
				}
			}

			///Delay 1 hour
			yield return new WaitForSeconds(60*60f);
		}
	}
	public void OrderClick()
	{
		OpenWebStore();
	}

	public void OpenWebStore()
	{
		Application.OpenURL("https://store.vendor.example");
		Application.Quit();
	}

	public void PurchaseFailed()
	{
		globals.bBuyDelay=false;
	}
	public void PurchaseSucceed(string sTrxId)
	{
		StartCoroutine(PurchaseSucceedTask(sTrxId));
	}
	IEnumerator PurchaseSucceedTask(string sTrxId)
	{
		// Reports a completed purchase by transaction id together with the current license code.
		string sUrl="https://admin.vendor.example/public/register_lic.php?action=subscribe&trxid="+WWW.EscapeURL(sTrxId)+"&lic="+WWW.EscapeURL(globals.sSettingsLicCode);
		Debug.Log(sUrl);
		txtLicEndMessage.text="Otetaan yhteys palvelimeen";
		UnityWebRequest www = UnityWebRequest.Get(sUrl);
		yield return www.Send();
		if (www.isNetworkError || www.isHttpError) {
			txtLicEndMessage.text="Yhteyttä palvelimeen ei saatu tarkista verkkoyhteys ja yritä uudestaan ("+www.error+")";
			Debug.Log(www.error);
		}
		else {
			string sMessage="";
			sMessage=www.downloadHandler.text;
			Debug.Log(sMessage);
			// A license reply replaces the code, flags settings for save and reload and moves to
			// state 4. Otherwise the failure is shown and the buy button returns.
			if("lic:"==sMessage.Substring(0,4))
			{
				globals.sSettingsLicCode=sMessage.Substring(4,30);
				Debug.Log(globals.sSettingsLicCode);
				txtLicEndMessage.text="Lisenssi uusittu";
				globals.bSettingsNeedSave=true;
				globals.bSettingsNeedLoad=true;
				globals.iProgramState=4;
			}
			else
			{
				sServerResponseMessage=www.downloadHandler.text;
				txtLicEndMessage.text="Tilaaminen epäonnistui. Yritä myöhemmin uudestaan("+sServerResponseMessage+")";
				goButtonBuy.SetActive(true);
			}
		}
		// Runs after every outcome, including network errors, so the buy wait state always ends.
		globals.bBuyDelay=false;
	}

	public void OpenPrivacyLink()
	{
		// Language 1 opens the first privacy page, and every other language opens the second.
		if(1==globals.iSettingsLanguage)
		{
			Application.OpenURL("https://www.vendor.example/tietosuoja-ehdot/");
		}
		else
		{
			Application.OpenURL("https://www.vendor.example/en/tietosuoja-ehdot/");
		}
	}
}
