/*
 * Drives a registration screen that activates the program through an email-and-PIN exchange with a
 * web service or through a licence code typed in by hand. Button handlers start coroutines that
 * send GET requests and store a response code and reply text in fields. Update turns a change in
 * that code into instruction text on a later frame. StateChange picks which input group (email,
 * PIN or licence) is visible. A successful PIN reply chains into a licence refresh request, whose
 * reply sets the licence type and the next program state in globals.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.Networking;
using UnityEngine.UI;               //Needed for UI element access
using UnityEngine.SceneManagement;

public class register : MonoBehaviour {

	public Toggle tglEmailOk;
	public InputField inputEmail;

	public GameObject goInputEmail;
	public GameObject goButtonEmailConfirm;

	public InputField inputPin;
	public GameObject goInputPin;

	public Text txtInstructions;

	public GameObject goInputLicense;
	public InputField inputSettingsLic;
	public InputField inputLicCode;

	/// <summary>
	/// Holds 1 when a reply arrived, 2 while waiting and 3 on a network or HTTP error; Update
	/// compares it with iServerResponsePrev so the text is rewritten once per change.
	/// </summary>
	private int iServerResponse;
	private int iServerResponsePrev;
	/// <summary>
	/// Update maps "status:pinok", "status:3", "status:4", "status:5" and "status:7" to fixed texts
	/// and shows anything else after "Error:".
	/// </summary>
	private string sServerResponseMessage = "";
	private int iState;

	/// <summary>
	/// Unless the language index is 999, this differs on the first Update, so StateChange(999) runs
	/// once and draws the text for the current state.
	/// </summary>
	private int iSettingsLanguagePrev = 999;    // -- force update of texts at startup

	/// <summary>
	/// Returns to the email state with both fields cleared before handing control back to language
	/// selection.
	/// </summary>
	public void Back() {
		StateChange(0);
		inputEmail.text = "";
		inputPin.text = "";
		globals.iProgramState = (int)globals.programState.language;
	}


	/// <summary>
	/// Numbers without a case blank the instruction text.
	/// </summary>
	private void SetInstructionText(int iMessage) {
		string sInstruction = "";
		switch(iMessage) {
			case 1: sInstruction = parser.Txt("_AWAITING_RESPONSE_FROM_SERVER"); break;
			case 2: sInstruction = parser.Txt("_FAILED_TO_CONNECT_TO_SERVER_CHECK_YOUR_NETWORK_CONNECTION_AND_TRY_AGAIN_LATER"); break;
			case 3: sInstruction = parser.Txt("_CORRECT_ACTIVATION_CODE"); break;
			case 4: sInstruction = parser.Txt("_INCORRECT_ACTIVATION_CODE"); break;
			case 5: sInstruction = parser.Txt("_ENTER_THE_PERSONAL_ACTIVATION_CODE_SENT_TO_YOU_VIA_EMAIL"); break;
			case 6: sInstruction = parser.Txt("_THE_EMAIL_ADDRESS_HAS_NOT_BEEN_LINKED_TO_THE_LICENCE"); break;
			case 7: sInstruction = parser.Txt("_CHECK_THE_EMAIL_ADDRESS"); break;
			case 8: sInstruction = parser.Txt("_ENTER_YOUR_EMAIL_ADDRESS_TO_ACTIVATE_PROGRAM"); break;
			case 9: sInstruction = parser.Txt("_THE_PROGRAM_HAS_ALREADY_BEEN_ACTIVATED_IN_FIVE_DEVICES_THE_NUMBER_OF_INSTALLATIONS_HAS_BEEN_EXCEEDED_INFORMATION_INFO_MIVILOR_FI"); break;
			case 10:sInstruction = parser.Txt("_THE_PROGRAM_LICENSE_HAS_EXPIRED_ENTER_A_NEW_ACTIVATION_KEY");break;
			case 11:sInstruction = parser.Txt("_INVALID_LICENCEKEY");break;
			case 12:sInstruction = parser.Txt("_THE_PROGRAM_LICENCE_HAS_EXPIRED_ENTER_A_NEW_ACTIVATION_KEY");break;
		default: sInstruction = ""; break;
        }			
		txtInstructions.text = sInstruction;
	}

	public void ConfirmEmail() {
		StartCoroutine(ConfirmEmailTask(inputEmail.text));
	}

	public void ConfirmLicense() {
		Debug.Log("ConfirmLicense");

		// A default DateTime marks a rejected key; any other value is treated as the expiry moment
		// and compared with the current local time.
		DateTime dtResult = globals.LicenceValidate(inputLicCode.text);

		if (default(DateTime) == dtResult) {
			SetInstructionText(11);     // wrong key
			return;
		}

		if (DateTime.Now > dtResult) {
			SetInstructionText(12);     // number has expired
			return;
		}

		// Only a key that is accepted and not yet expired reaches this point; it is copied to the
		// settings field and globals and flagged for saving.
		inputSettingsLic.text = inputLicCode.text;
		globals.sSettingsLicCode = inputLicCode.text;

		Debug.Log(globals.sSettingsLicCode);
		globals.bSettingsNeedSave = true;
		globals.iProgramState = 4;
    }

    /// <summary>
    /// The awaiting state is set before yielding, so Update shows the waiting text while the
    /// request is pending.
    /// </summary>
    private IEnumerator ConfirmEmailTask(string sEmail) {
		iServerResponse = 2;	// awaiting response from server
		string URL = "";
		string URL2 =  "https://admin.activation-service.example/public/register_email.php?email=" + WWW.EscapeURL(sEmail) +
				"&language=" + globals.iSettingsLanguage + "&version=3.2" + URL;
		Debug.Log(URL2);
		UnityWebRequest www = UnityWebRequest.Get(URL2);
		yield return www.Send();

		if (www.isNetworkError || www.isHttpError) {
			Debug.Log(www.error);
			iServerResponse = 3;
		} else {
			// Show results as text
			Debug.Log(www.downloadHandler.text);
			sServerResponseMessage = www.downloadHandler.text;
			iServerResponse = 1;	// OK response received
			// StateChange writes the PIN prompt, but on the next Update the change of
			// iServerResponse to 1 replaces it with the text mapped from the reply.
			StateChange(1);             // activate pin state
		}
	}

	public void CheckPinLen() {
		// The length is checked before trimming, so "12345 " passes here and is sent as five
		// characters after ConfirmPinTask trims it.
		if (6 == inputPin.text.Length) {
			StartCoroutine(ConfirmPinTask(inputEmail.text, inputPin.text));
		} else {
			SetInstructionText(5);		// ask for the activation code
		}
	}

	private IEnumerator ConfirmPinTask(string sEmail, string sPin) {
		iServerResponse = 2;	// awaiting response from server

		sPin = sPin.Trim();

		string sUrl =  "https://admin.activation-service.example/public/register_email.php?email=" + WWW.EscapeURL(sEmail) + "&pin=" + WWW.EscapeURL(sPin) +
				"&language=" + globals.iSettingsLanguage;

		Debug.Log(sUrl);
		UnityWebRequest www = UnityWebRequest.Get(sUrl);
		yield return www.Send();

		if (www.isNetworkError || www.isHttpError) {
			Debug.Log(www.error);
			iServerResponse = 3;
		} else {
			// Show results as text
			string sResults = "";
			Debug.Log(www.downloadHandler.text);
			iServerResponse = 1;		// OK response from server

			sResults = www.downloadHandler.text;

			// A reply such as "lic:" plus a 30-character code yields the code from characters 4 to
			// 33. The message becomes "status:pinok" so Update shows the success text. The email
			// is saved to PlayerPrefs before the refresh starts.
			if ("lic:" == sResults.Substring(0, 4)) {
				sServerResponseMessage = "status:pinok";
				globals.sSettingsLicCode = sResults.Substring(4, 30);
				inputSettingsLic.text = globals.sSettingsLicCode;
				Debug.Log(globals.sSettingsLicCode);
				PlayerPrefs.SetString("email", sEmail);
				StartCoroutine(UpdateLicenseTask(globals.sSettingsLicCode));
			 
			} else {
				sServerResponseMessage = www.downloadHandler.text;
			}
		}
	}

	/// <summary>
	/// Passing 999 keeps the current state and only redraws it. Every group is hidden first, so a
	/// state outside 0 to 2 shows none and leaves the text unchanged.
	/// </summary>
	public void StateChange(int iStateNew) {
		if (999 != iStateNew) {
			iState = iStateNew;
		}

		goInputEmail.SetActive(false);
		goButtonEmailConfirm.SetActive(false);
		goInputPin.SetActive(false);
		goInputLicense.SetActive(false);
		switch (iState) {
			case 0:         // email input state
				goInputEmail.SetActive(true);
				// The confirm button stays hidden until EmailCheck accepts the typed address.
				goButtonEmailConfirm.SetActive(false);
				SetInstructionText(8);
				break;
			case 1:         // pin input state
				goInputPin.SetActive(true);
				SetInstructionText(5);
				break;
			case 2:         // license input state
				goInputLicense.SetActive(true);
				SetInstructionText(10);
				break;
		}
	}

	public void EmailCheck() {
		if (globals.IsEmail(inputEmail.text)) {
			tglEmailOk.isOn = true;     
			goButtonEmailConfirm.SetActive(true);
		} else {
			tglEmailOk.isOn = false;
			goButtonEmailConfirm.SetActive(false);
		}
	}

	/// <summary>
	/// On failure iServerResponse stays at 2 and the waiting text is written directly. A successful
	/// reply is read as "lic:", a 30-character code, one separator and then "type=company" at
	/// characters 35 to 46; anything else counts as a personal licence.
	/// </summary>
	private IEnumerator UpdateLicenseTask(string sLic) {       
		iServerResponse = 2;    // awaiting response from server

		string sUrl = "https://admin.activation-service.example/public/register_lic.php?action=refresh&lic=" + WWW.EscapeURL(sLic) +
			"&apiversion=341";
		Debug.Log(sUrl);

		UnityWebRequest www = UnityWebRequest.Get(sUrl);
		yield return www.Send();

		if (www.isNetworkError || www.isHttpError) {
			Debug.Log(www.error);
			SetInstructionText(1);      // STILL AWAITING RESPONSE...
		} else {
			// Show results as text
			string sResults = "";

			sResults = www.downloadHandler.text;

			Debug.Log(sResults);

			if ("lic:" == sResults.Substring(0, 4)) {
				globals.sSettingsLicCode = sResults.Substring(4, 30);
				Debug.Log(globals.sSettingsLicCode);
				if ("type=company" == sResults.Substring(35, 12)) {
					PlayerPrefs.SetString("lictype", "company");
					Debug.Log("lictype: company");
					globals.bPersonalLicencing = false;
				} else {
					PlayerPrefs.SetString( "lictype", "personal");
					Debug.Log("lictype: personal");
					globals.bPersonalLicencing = true;
				}

				DateTime dtResult = globals.LicenceValidate(globals.sSettingsLicCode);

				// An unparsable code changes nothing. An expired code sends a personal licence to
				// state 8 and shows text 12 for a company licence. On a first run, personal goes
				// to 8 and company to 2; otherwise state 4 is set.
				if (default(DateTime) != dtResult) {
					if (DateTime.Now > dtResult) {
						Debug.Log("Expired license");
						if (globals.bPersonalLicencing) {
							globals.iProgramState = 8;
						} else {
							SetInstructionText(12);     // number has expired
						}
					} else if (1 == globals.iFirstTime) {
						if (globals.bPersonalLicencing) {
							globals.iProgramState = 8;
						} else {
							globals.iProgramState = 2;
						}
					} else {
						globals.iProgramState = 4;
					}
				}
			} else {
				Debug.Log("Error unknown lic");
			}

		}
	}

	void Start() {

	}

	void Update() {
		// Text is rewritten only when the response code changes, so the same code arriving twice
		// in a row updates nothing.
		if (iServerResponsePrev != iServerResponse) {
			if (2 == iServerResponse) {
				SetInstructionText(1);		// awaiting response
			}
			if (3 == iServerResponse) {
				SetInstructionText(2);		// connection problem
			}
			if (1 == iServerResponse) {		// server response
				if ("status:pinok" == sServerResponseMessage) {
					SetInstructionText(3);		// valid code
				} else if ("status:4" == sServerResponseMessage) {
					SetInstructionText(4);		// invalid code
				} else if ("status:5" == sServerResponseMessage) {
					SetInstructionText(5);
					// Only iState is set here; the licence input becomes visible at the next
					// StateChange call, for example after a language change.
					iState = 2;
				}else if ("status:3" == sServerResponseMessage) {
					SetInstructionText(6);      //"The email address has not been linked to the license"
				}else if ("status:7" == sServerResponseMessage) {
					SetInstructionText(9);      //"Device limit exceeded"
				} else {
					txtInstructions.text = "Error:" + sServerResponseMessage;
				}
			}
			iServerResponsePrev = iServerResponse;
		}

		// A language switch redraws the current state so its instruction is fetched again in the
		// new language.
		if (iSettingsLanguagePrev != globals.iSettingsLanguage) {
			iSettingsLanguagePrev = globals.iSettingsLanguage;
			StateChange(999);   // --- force update of texts
		}

	}
}
