/*
 * Fills the subscribe screen labels from parser.Txt on every frame, with no change check, so flag
 * changes show at once. Each L label copies its P label after the P text is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class translator_buy : MonoBehaviour
{
public Text txtTitle;
public Text txtBack;
public Text txtBuyTermsP;
public Text txtBuyTermsL;
public Text txtButtonSubscribeP;
public Text txtButtonSubscribeL;
public Text txtButtonTermsP;
public Text txtButtonTermsL;
public Text txtButtonPrivacyP;
public Text txtButtonPrivacyL;


	int iPrevLanguage;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

		// The locals are filled first so that each translation is fetched once per frame.
		string sTxtLicBuy="";
		string sTxtBuyStart="";
		string sTxtTerms="";
		string sTxtPrivacy="";
		string sTxtWait="";


		txtTitle.text=parser.Txt("_SUBSCRIBE");
		txtBack.text=parser.Txt("_BACK");

		sTxtTerms=parser.Txt("_TERMS_OF_USE");
		sTxtPrivacy=parser.Txt("_PRIVACY_POLICY");
		sTxtWait=parser.Txt("_WAIT");
		sTxtBuyStart=parser.Txt("_SUBSCRIBE");

		// Personal licensing shows the standalone order text; otherwise the expired-service text
		// is shown.
		if(globals.bPersonalLicencing)
		{
			sTxtLicBuy=parser.Txt("_ORDER_THE_PROGRAM_STANDALONE");
		}
		else
		{
				sTxtLicBuy=parser.Txt("_SERVICE_EXPIRED");
		}			

		txtBuyTermsP.text=sTxtLicBuy;
		txtBuyTermsL.text=txtBuyTermsP.text;

		txtButtonTermsP.text=sTxtTerms;
		txtButtonTermsL.text=txtButtonTermsP.text;

		// While globals.bBuyDelay is set, the subscribe button shows the wait text, and it reverts
		// when the flag clears.
		if(globals.bBuyDelay)
		{
			txtButtonSubscribeP.text=sTxtWait;
			txtButtonSubscribeL.text=txtButtonSubscribeP.text;
		}
		else
		{
			txtButtonSubscribeP.text=sTxtBuyStart;
			txtButtonSubscribeL.text=txtButtonSubscribeP.text;
		}

		txtButtonPrivacyP.text=sTxtPrivacy;
		txtButtonPrivacyL.text=txtButtonPrivacyP.text;

	}
}
