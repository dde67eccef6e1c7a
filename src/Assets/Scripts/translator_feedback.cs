/*
 * Translates the feedback form labels and both dropdowns whenever the global language changes, and
 * clears the disclaimer text.
 */
using UnityEngine;
using UnityEngine.UI;
using EasyFeedback;

public class translator_feedback : MonoBehaviour
{
    public Text txtFeedback;
    public Text txtSummary;
    public Text txtDetail;
    public Text txtCancel;
    public Text txtSubmit;
    public Text txtDisclaimer;
    public FeedbackBoard eFb;

    public PriorityDropdown PrioDropdown;
    public CategoryDropdown CatDropdown;


    /// <summary>
    /// Starts at 0, so the first frame with a non-zero language fills the form.
    /// </summary>
    int iPrevLanguage;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Comparing with the last applied language keeps the dropdown values from being rebuilt
        // every frame.
        if(iPrevLanguage==globals.iSettingsLanguage)
        {
            return;
        }
        iPrevLanguage=globals.iSettingsLanguage;

        txtFeedback.text = parser.Txt("_FEEDBACK");
        txtSummary.text = parser.Txt("_TOPIC");
        txtDetail.text = parser.Txt("_MESSAGE");
        txtCancel.text = parser.Txt("_CANCEL2");
        txtSubmit.text = parser.Txt("_SUBMIT");
        txtDisclaimer.text = "";
        //Dopdown translations here
        PrioDropdown.UpdateValues(globals.iSettingsLanguage);
        CatDropdown.UpdateValues(globals.iSettingsLanguage);
    }
}
