/*
 * Refills the five menu tab labels from parser.Txt, but only on frames where the global language
 * differs from the last one applied.
 */
using UnityEngine;
using UnityEngine.UI;

public class translatorMenu : MonoBehaviour
{

    /// <summary>
    /// Starts at 0, so the labels fill on the first frame with a non-zero language.
    /// </summary>
    int iPrevLanguage;

    public Text txtPrograms;
    public Text txtTiming;
    public Text txtStatistics;
    public Text txtSettings;
    public Text txtHelp;

    // Update is called once per frame
    void Update()
    {
        if (iPrevLanguage == globals.iSettingsLanguage)
        {
            return;
        }
        iPrevLanguage = globals.iSettingsLanguage;
        txtHelp.text = parser.Txt("_HELP");
        txtPrograms.text = parser.Txt("_PROGRAMS");
        txtStatistics.text = parser.Txt("_STATISTICS");
        txtSettings.text = parser.Txt("_SETTINGS");
        txtTiming.text = parser.Txt("_TIMING");

    }
}
