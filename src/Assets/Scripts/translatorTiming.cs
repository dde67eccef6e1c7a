/*
 * Sets the timing screen's select, delay and skip labels from parser.Txt whenever the global
 * language changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class translatorTiming : MonoBehaviour
{

    /// <summary>
    /// Starts at 0, so the labels fill on the first frame with a non-zero language.
    /// </summary>
    int iPrevLanguage;

    public Text txtStartNow;
    public Text txtSelect;
    public Text txtDelay;
    public Text txtSkip;

    // Update is called once per frame
    void Update()
    {
        if (iPrevLanguage == globals.iSettingsLanguage)
        {
            return;
        }
        iPrevLanguage = globals.iSettingsLanguage;
        txtSelect.text = parser.Txt("_CHOOSE_EXERCISE");
        txtDelay.text = parser.Txt("_START_AFTER_10_MIN");
        txtSkip.text = parser.Txt("_SKIP_THIS_TIME");
    }
}
