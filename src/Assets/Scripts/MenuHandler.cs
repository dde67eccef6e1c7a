/*
 * Switches the app's screens from one shared state value, globals.iProgramState, that any script
 * can write (select does it for UI tabs). Start hides most panels and starts a countdown that
 * quits the app. Update does nothing until globals reports both init and settings loaded. It then
 * runs a one-time pass that settles licence flags and picks the first state. After that, each
 * frame it shows the right player menu variant, and when the state differs from iPrevState it
 * hides the old state's panel, shows the new one and runs that state's side effects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SimpleSQL;

public class MenuHandler : MonoBehaviour {

    /// <summary>
    /// Last state whose panels were applied. It starts at 999, so the first initialised Update sees
    /// a change unless iProgramState is itself 999.
    /// </summary>
    int iPrevState = 999;
    public GameObject MenuMain;
    public GameObject MenuPlayer;
    public GameObject MenuPlayerBig;
    public GameObject MenuPlayerP;
    public GameObject lrPrograms;
    public GameObject lrTiming;
    public GameObject lrStatistics;
    public GameObject lrSettings;
    public GameObject lrHelp;
    public GameObject lrPlayer;
    public GameObject lrLanguage;
    public GameObject lrTerms;
    public GameObject lrRegister;
    public GameObject lrBuy;
    public GameObject lrDepartment;
    public Toggle tglPrograms;
    public Toggle tglTiming;
    public Toggle tglStatistics;
    public Toggle tglSettings;
    public Toggle tglHelp;
    public GameObject goTermsRegister;
    public GameObject goTermsExpired;
    public helpPlayer hlpPlayer;
    public terms Terms;
    public settings Settings;
    public register Register;
    private bool bLocalInit = true;
    private bool bMenuPlayerVisible = false;
    private String sPkgLic = "";

    /// <summary>
    /// Only records the requested state. The panel swap happens in the next Update that sees the
    /// change.
    /// </summary>
    public void select(int iTab)
    {
        globals.iProgramState = iTab;
    }

    /// <summary>
    /// Scans every command-line argument in order, and the first recognised mode flag wins. For
    /// example, "-mode_help -mode_timing" gives help. With no flag the result is timing, the same
    /// as "-mode_timing" except that the flag also sets iNotifyCount to 5.
    /// </summary>
    private int GetCmdMode()
    {
        String[] args = System.Environment.GetCommandLineArgs();

        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "-mode_timing")
            {
                globals.iNotifyCount = 5;
                return (int)globals.programState.timing;
            }
            else if (args[i] == "-mode_ex")
            {
                return (int)globals.programState.programs;
            }
            else if (args[i] == "-mode_settings")
            {
                return (int)globals.programState.settings;
            }
            else if (args[i] == "-mode_statistics")
            {
                return (int)globals.programState.statistics;
            }
            else if (args[i] == "-mode_help")
            {
                return (int)globals.programState.help;
            }
        }
        return (int)globals.programState.timing;
    }

    /// <summary>
    /// Lowers globals.currCountdownValue by one each second and quits at zero. The default of 600
    /// gives about ten minutes. The loop re-reads the global every second, so any code that raises
    /// it pushes the quit back.
    /// </summary>
    public IEnumerator StartExitCounter(float countdownValue = 600.0f)
    {
        globals.currCountdownValue = countdownValue;
        while (globals.currCountdownValue > 0)
        {
            yield return new WaitForSeconds(1.0f);
            globals.currCountdownValue--;
        }
        Application.Quit();
    }

    /// <summary>
    /// Waits three seconds, then forces the given state.
    /// </summary>
    public IEnumerator Debugmode(int iMode)
    {
        yield return new WaitForSeconds(3.0f);
        globals.iProgramState = iMode;
    }

    // Use this for initialization
    void Start() {

        globals.SetDataPath();

        // Panels start hidden. lrPrograms and lrStatistics are left as they are here and are
        // hidden in the first initialised Update instead.
        MenuMain.SetActive(false);
        MenuPlayer.SetActive(false);
        MenuPlayerBig.SetActive(false);
        MenuPlayerP.SetActive(false);
        lrTiming.SetActive(false);
        lrSettings.SetActive(false);
        lrHelp.SetActive(false);
        lrPlayer.SetActive(false);
        lrTerms.SetActive(false);
        lrRegister.SetActive(false);
        lrLanguage.SetActive(false);
        lrBuy.SetActive(false);
        lrDepartment.SetActive(false);
        // Starts the idle-quit countdown with its 600-second default.
        StartCoroutine(StartExitCounter());
    }

    // Update is called once per frame
    void Update() {

        // Both flags must be set before anything below runs, including the panel logic. Until
        // then, no screen is shown.
        if (!globals.bInitReady)
            return;

        if (!globals.bSettingsLoaded)
            return;

        // One-time licence and start-state pass. bLocalInit is cleared at its end.
        if (bLocalInit) {
            lrStatistics.SetActive(false);
            lrPrograms.SetActive(false);

            // On a first run, stored licence type, reporting, department and email preferences are
            // wiped, so the checks below start from empty values.
            if (1 == globals.iFirstTime) {
                PlayerPrefs.SetString("lictype", "");
                PlayerPrefs.SetString("Reporting", "");
                PlayerPrefs.SetInt("ReportingCheck", 0);
                PlayerPrefs.SetString("DepartmentsPrev", "");
                PlayerPrefs.SetString("Department", "");
                PlayerPrefs.SetString("email", "");
            }

            // A non-empty packaged licence switches to standalone mode, which turns off activation
            // email and personal licensing. Without one, the settings licence field is disabled.
            sPkgLic = Terms.GetPkgLic();
            if ("" != sPkgLic) {
                globals.bActivationEmail = false;
                globals.bStandalone = true;
                globals.bPersonalLicencing = false;
            }
            else {
                Settings.LicFieldDisable();
            }

            DateTime dtExpDate = globals.LicenceValidate(globals.sSettingsLicCode);

            // With no stored licence type, standalone mode stores "company". Otherwise the licence
            // is queried through Terms, but only if a code exists and this is not a first run.
            if ("" == PlayerPrefs.GetString("lictype")) {
                if (true == globals.bStandalone) {
                    PlayerPrefs.SetString("lictype", "company");
                } else {
                    if ("" != globals.sSettingsLicCode && 1 != globals.iFirstTime) {
                        //Need to have a query anyways if the licence type is not there
                        Terms.UpdateLicense(globals.sSettingsLicCode);
                    }
                }
            }
            else {

                if ("company" == PlayerPrefs.GetString("lictype")) {
                    globals.bPersonalLicencing = false;
                }
            }


            // In standalone mode, the packaged licence replaces the stored code when it expires
            // later. Settings are then flagged to be saved and reloaded.
            if (true == globals.bStandalone) {
                DateTime dtTmp = globals.LicenceValidate(sPkgLic);
                if (dtTmp > dtExpDate) {
                    globals.sSettingsLicCode = sPkgLic;
                    globals.bSettingsNeedSave = true;
                    globals.bSettingsNeedLoad = true;
                    dtExpDate = dtTmp;

                }
            }

            globals.dtLicenceValid = dtExpDate;
            // bLicOk is only ever set here, never cleared, and only while the current time is
            // before the expiry date.
            if (DateTime.Now < dtExpDate) {
                globals.bLicOk = true;
            }

            // A first run goes to state 0 whatever the licence says.
            if (1 == globals.iFirstTime) {
                globals.iProgramState = 0;
            }
            else if (globals.bLicOk) {

                //Initialize department field if not there
                if (PlayerPrefs.GetString("Departments", "-") == "") {
                    PlayerPrefs.SetString("Departments", "-");
                }

                if (PlayerPrefs.GetString("DepartmentsPrev", "-") == "") {
                    PlayerPrefs.SetString("DepartmentsPrev", "-");
                }

                // An empty department list ("-") forces DepartmentsPrev to match it, so no
                // department prompt follows.
                if ("-" == PlayerPrefs.GetString("Departments", "-")) {
                    PlayerPrefs.SetString("DepartmentsPrev", "-");
                }

                // When the stored list differs from the one last confirmed, state 10 is chosen.
                // Otherwise the mode comes from the command line.
                if (PlayerPrefs.GetString("DepartmentsPrev", "-") != PlayerPrefs.GetString("Departments", "-")) {
                    globals.iProgramState = 10;
                }
                else {
                    globals.iProgramState = GetCmdMode();
                }
            }
            else {
                // With no valid licence, standalone mode opens registration in sub-state 2 and
                // goes to state 1. Otherwise the stored code, if any, is queried again.
                if (true == globals.bStandalone) {
                    Register.StateChange(2);
                    globals.iProgramState = 1;
                }
                else {
                    if ("" != globals.sSettingsLicCode) {
                        Terms.UpdateLicense(globals.sSettingsLicCode);
                    }
                }
            }
            bLocalInit = false;
        }

        // The player menu block runs before the state switch below, so a change to
        // bMenuPlayerVisible made there shows on the next frame. On small screens only portrait
        // and landscape-left pick a variant; any other orientation keeps whichever variant is
        // active.
        if (true == bMenuPlayerVisible) {
            if (globals.bGuiSmallScreen) {
                if (globals.Orientation == DeviceOrientation.Portrait) {
                    MenuPlayerP.SetActive(true);
                    MenuPlayerBig.SetActive(false);
                }
                if (globals.Orientation == DeviceOrientation.LandscapeLeft) {
                    MenuPlayerP.SetActive(false);
                    MenuPlayerBig.SetActive(true);
                }
            }
            else {
                MenuPlayer.SetActive(true);
            }
        }
        else {
            MenuPlayer.SetActive(false);
            MenuPlayerBig.SetActive(false);
            MenuPlayerP.SetActive(false);
        }

        // Runs once per state change. It resets the exit timer, hides the previous state's panel,
        // then shows the new one.
        if (globals.iProgramState != iPrevState) {
            globals.ExitTimerReset();

            switch (iPrevState) {
                case ((int)globals.programState.language): lrLanguage.SetActive(false); break;
                case ((int)globals.programState.register): lrRegister.SetActive(false); break;
                case ((int)globals.programState.settings): lrSettings.SetActive(false); break;
                case ((int)globals.programState.programs):
                    lrPrograms.SetActive(false);
                    break;
                case ((int)globals.programState.timing):
                    lrTiming.SetActive(false);
                    // Leaving timing clears the notify count that "-mode_timing" set to 5.
                    globals.iNotifyCount = 0;
                    break;
                case ((int)globals.programState.statistics): lrStatistics.SetActive(false); break;
                case ((int)globals.programState.help): lrHelp.SetActive(false); break;
                case ((int)globals.programState.player):
                    lrPlayer.SetActive(false);
                    bMenuPlayerVisible = false;
                    break;
                case ((int)globals.programState.terms): lrTerms.SetActive(false); break;
                case ((int)globals.programState.buy): lrBuy.SetActive(false); break;
                case ((int)globals.programState.department): lrDepartment.SetActive(false); break;
            }

            switch (globals.iProgramState) {
                case ((int)globals.programState.language): lrLanguage.SetActive(true); break;
                case ((int)globals.programState.register):
                    // Registration opens in sub-state 0 when activation email is on, and in
                    // sub-state 2 otherwise.
                    if (true == globals.bActivationEmail) {
                        Register.StateChange(0);
                    }
                    else {
                        Register.StateChange(2);
                    }
                    lrRegister.SetActive(true);
                    break;
                case ((int)globals.programState.settings):
                    // Tab states show MenuMain and set their toggle, so the tab bar matches even
                    // when the state was changed by code. MenuMain is hidden only on entering the
                    // player state.
                    MenuMain.SetActive(true);
                    lrSettings.SetActive(true);
                    tglSettings.isOn = true;
                    break;
                case ((int)globals.programState.programs):
                    MenuMain.SetActive(true);
                    lrPrograms.SetActive(true);
                    tglPrograms.isOn = true;
                    break;
                case ((int)globals.programState.timing):
                    MenuMain.SetActive(true);
                    lrTiming.SetActive(true);
                    tglTiming.isOn = true;
                    globals.bRandomize = true;
                    break;
                case ((int)globals.programState.statistics):
                    MenuMain.SetActive(true);
                    lrStatistics.SetActive(true);
                    tglStatistics.isOn = true;
                    // Statistics clears bFirstQueryDone each time it is opened.
                    globals.bFirstQueryDone = false;
                    break;
                case ((int)globals.programState.help):
                    MenuMain.SetActive(true);
                    lrHelp.SetActive(true);
                    // Help resets its player to state 0 on every entry.
                    hlpPlayer.SetPlayerState(0);
                    tglHelp.isOn = true;
                    break;
                case ((int)globals.programState.player):
                    MenuMain.SetActive(false);
                    bMenuPlayerVisible = true;
                    lrPlayer.SetActive(true);
                    break;
                case ((int)globals.programState.terms):
                    lrTerms.SetActive(true);
                    break;
                case ((int)globals.programState.buy):
                    lrBuy.SetActive(true);
                    // The buy state opens an external page. Language 1 chooses one address; every
                    // other language gets the second.
                    if (1 == globals.iSettingsLanguage) {
                        Application.OpenURL("https://www.vendor-site.example/jatka/");
                    }
                    else {
                        Application.OpenURL("https://www.vendor-site.example/continue/");
                    }
                    break;
                case ((int)globals.programState.department):
                    lrDepartment.SetActive(true);
                    break;
            }
            // Recording the state stops the swap from repeating until iProgramState changes again.
            iPrevState = globals.iProgramState;
        }
    }
}
