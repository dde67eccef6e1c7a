/*
 * Fills the terms screen texts from parser.Txt and loads the two terms documents for the current
 * language into both sets of input fields. Update does this work only when the language or
 * globals.bBuyDelay has changed since the last pass. The L labels are then copied from their P
 * counterparts.
 */
using UnityEngine;
using UnityEngine.UI;

public class translatorTerms : MonoBehaviour
{
	public Text txtTopic;
	public Text txtBackButton;

	public Text txtTermsHeadlineP;
	public Text txtTermsline1P;
	public Text txtAcceptP;

	public Text txtTermsHeadlineL;
	public Text txtAcceptL;

	public InputField txtTerms1;
	public InputField txtTerms2;

	public InputField txtTerms1P;
	public InputField txtTerms2P;

	int iPrevLanguage;

	/// <summary>
	/// Tracked alongside the language so that a change in the buy wait state also reruns the
	/// update.
	/// </summary>
	bool bPrevBuyDelay;


	// Update is called once per frame
	void Update () {
		// Returns early when neither tracked value changed, so resource loading runs only on a
		// change.
		if(iPrevLanguage==globals.iSettingsLanguage && bPrevBuyDelay==globals.bBuyDelay)
		{
			return;
		}

		iPrevLanguage=globals.iSettingsLanguage;
		bPrevBuyDelay=globals.bBuyDelay;

		txtTopic.text=parser.Txt("_TERMS_OF_USE");
		txtTermsHeadlineP.text=parser.Txt("_TERMS_OF_USE");
		txtTermsline1P.text=parser.Txt("_THE_EXERCISES_IN_THE_BREAK_EXERCISE_PROGRAM_ARE_INTENDED_FOR_HEALTHY_ADULTS_WORKING_AT_COMPUTER_TERMINALS_THE_EXERCISES_ARE_DESIGNED_BY_HEALTH_CARE_PHYSIOTHERAPY_AND_FITNESS_INDUSTRY_PROFESSIONALS_REGULAR_USE_OF_THE_PROGRAM_WILL_IMPROVE_YOUR_WELL_BEING_AND_REDUCE_PAIN_IN_YOUR_NECK_AND_SHOULDERS_LOWER_BACK_AND_MOUSE_HAND_HOWEVER_DO_NOT_DO_ANY_EXERCISES_THAT_CAUSE_PAIN");
		txtAcceptP.text=parser.Txt("_I_HAVE_READ_THE_TERMS_OF_USE_AND_ACCEPT_THEM");
		txtBackButton.text=parser.Txt("_BACK");

		parser.Txt("_CONFIRM_EMAIL_ADDRESS");
		parser.Txt("_EMAIL");

		parser.Txt("_THE_TITLE_OF_THE_SERVICE_IS_BREAK_PRO_BREAK_EXERCISE_PROGRAM_THE_SERVICE_PREVENTS_THE_HARMFUL_EFFECTS_OF_SEDENTARY_WAY_OF_LIFE_AND_IMPROVES_WELLBEING_OF_THE_USER_IT_REMINDS_THE_USER_OF_BREAKS_AND_GUIDES_HIGH_QUALITY_BREAK_EXERCISE_BY_VIDEOS_THE_LENGTH_OF_THE_SUBSCRIPTION_IS_1_MONTH_PRICE_OF_SUBSCRIPTION_1_99_E_PAYMENT_WILL_BE_CHARGED_AT_CONFIRMATION_OF_PURCHASE_SUBSCRIPTION_AUTOMATICALLY_RENEWS_UNLESS_AUTO_RENEW_IS_TURNED_OFF_AT_LEAST_24_HOURS_BEFORE_THE_END_OF_THE_CURRENT_PERIOD_ACCOUNT_WILL_BE_CHARGED_FOR_RENEWAL_WITHIN_24_HOURS_PRIOR_TO_THE_END_OF_THE_CURRENT_PERIOD_SUBSCRIPTIONS_MAY_BE_MANAGED_BY_THE_USER_AND_AUTO_RENEWAL_MAY_BE_TURNED_OFF_BY_GOING_TO_THE_USERS_ACCOUNT_SETTINGS_AFTER_PURCHASE");
		

		parser.Txt("_TERMS_OF_USE");
		parser.Txt("_PRIVACY_POLICY");

		if(globals.bBuyDelay)
		{
			parser.Txt("_WAIT");
		}
		else
		{
			parser.Txt("_SUBSCRIBE");
		}

		// Language 1 loads the _fi files, 3 the _se files and any other value the _en files; for
		// example, language 2 loads terms/terms1_en and terms/terms2_en.
		if(1==globals.iSettingsLanguage)
		{
			TextAsset txtAsset1;
			txtAsset1 = (TextAsset)Resources.Load("terms/terms1_fi");
			// Each loaded document fills both its plain and its P field, so the two show the same
			// text.
			txtTerms1.text = txtAsset1.text;
			txtTerms1P.text = txtAsset1.text;

			TextAsset txtAsset2;
			txtAsset2 = (TextAsset)Resources.Load("terms/terms2_fi");
			txtTerms2.text = txtAsset2.text;
			txtTerms2P.text = txtAsset2.text;
		}
		else if(3==globals.iSettingsLanguage)
		{
			TextAsset txtAsset1;
			txtAsset1 = (TextAsset)Resources.Load("terms/terms1_se");
			txtTerms1.text = txtAsset1.text;
			txtTerms1P.text = txtAsset1.text;

			TextAsset txtAsset2;
			txtAsset2 = (TextAsset)Resources.Load("terms/terms2_se");
			txtTerms2.text = txtAsset2.text;
			txtTerms2P.text = txtAsset2.text;
		}
		else
		{
			TextAsset txtAsset1;
			txtAsset1 = (TextAsset)Resources.Load("terms/terms1_en");
			txtTerms1.text = txtAsset1.text;
			txtTerms1P.text = txtAsset1.text;

			TextAsset txtAsset2;
			txtAsset2 = (TextAsset)Resources.Load("terms/terms2_en");
			txtTerms2.text = txtAsset2.text;
			txtTerms2P.text = txtAsset2.text;
		}

		// These copies must come after the P labels are set above, or the L labels would show the
		// previous language.
		txtTermsHeadlineL.text=txtTermsHeadlineP.text;

		txtAcceptL.text=txtAcceptP.text;

	}
}
