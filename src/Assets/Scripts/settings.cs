/*
 * Keeps a settings screen's Unity UI toggles and input fields in step with shared static state in
 * globals and with PlayerPrefs. SettingsLoad copies globals and stored prefs into the controls
 * while bSaveDisable is raised, so SettingsChange and SelectLanguage2 return early if called
 * meanwhile. SettingsChange reads the controls back into globals, writes music and quality prefs
 * at once, deletes downloaded media when those change, and raises bSettingsNeedSave. Update polls
 * globals each frame: it reloads the controls when bSettingsNeedLoad is set and no save is
 * pending, redraws the language toggles when the language changes, and forces group mode when
 * there are fewer than three favourites. Multi-choice options are stored as bitmasks, one power of
 * two per toggle.
 */
using UnityEngine;

using System.Text;
using UnityEngine.UI;

public class settings : MonoBehaviour
{

    public validator objValidator;

    public Toggle tglMusic;
    public Toggle tglQualityH264;

    public GameObject goQuality;
    public Toggle tglQualityHigh;
    public Toggle tglQualityMedium;
    public Toggle tglQualityLow;

    public Toggle tglTiming30;
    public Toggle tglTiming45;
    public Toggle tglTiming60;
    public Toggle tglTiming75;
    public Toggle tglTiming90;
    public Toggle tglTiming120;
    public Toggle tglTimingOwn;
    public Toggle tglTimingOff;

    public Toggle tglTimingOwn1;
    public Toggle tglTimingOwn2;
    public Toggle tglTimingOwn3;
    public Toggle tglTimingOwn4;
    public Toggle tglTimingOwn5;
    public Toggle tglTimingOwn6;
    public Toggle tglTimingOwn7;
    public Toggle tglTimingOwn8;
    public Toggle tglTimingDay1;
    public Toggle tglTimingDay2;
    public Toggle tglTimingDay3;
    public Toggle tglTimingDay4;
    public Toggle tglTimingDay5;
    public Toggle tglTimingDay6;
    public Toggle tglTimingDay7;

    public InputField txtTimingOwn1;
    public InputField txtTimingOwn2;
    public InputField txtTimingOwn3;
    public InputField txtTimingOwn4;
    public InputField txtTimingOwn5;
    public InputField txtTimingOwn6;
    public InputField txtTimingOwn7;
    public InputField txtTimingOwn8;

    public InputField txtTimingBegin;
    public InputField txtTimingEnd;
    public Toggle tglRandomFav;
    public Toggle tglRandomGroups;
    public Toggle tglRandomGroup1;
    public Toggle tglRandomGroup2;
    public Toggle tglRandomGroup3;
    public Toggle tglRandomGroup4;
    public Toggle tglRandomGroup5;
    public Toggle tglRandomGroup6;
    public Toggle tglRandomGroup7;
    public Toggle tglRandomGroup8;
    public Toggle tglRandomGroup9;
    public Toggle tglRandomGroup10;
    public Toggle tglRandomGroup11;
    public Toggle tglRandomGroup12;
    public Toggle tglRandomGroup13;
    public Toggle tglRandomGroup14;
    public Toggle tglRandomGroup15;
    public Toggle tglLanguageFi;
    public Toggle tglLanguageEn;
    public Toggle tglLanguageSe;
    public Toggle tglLanguageRu;

    public InputField txtLic;

    public GameObject goOwnTimes;
    public GameObject goTimeScope;

    public terms Terms;

    public Text txtEmail;

    /// <summary>
    /// Language whose toggles are currently shown; Update compares it with
    /// globals.iSettingsLanguage and calls ShowLanguage when they differ, so a language set
    /// elsewhere is redrawn on the next frame.
    /// </summary>
    private int iVisibleLanguage;


    /// <summary>
    /// Reads the static int field SDK_INT of android.os.Build$VERSION through JNI, which gives the
    /// Android API level; the JNI lookups need an Android runtime to succeed.
    /// </summary>
    public int GetSDKLevel()
    {
        var clazz = AndroidJNI.FindClass("android.os.Build$VERSION");
        var fieldID = AndroidJNI.GetStaticFieldID(clazz, "SDK_INT", "I");
        var sdkLevel = AndroidJNI.GetStaticIntField(clazz, fieldID);
        return sdkLevel;
    }

    /// <summary>
    /// Returns false, so the first-run branch in SettingsLoad stores qualityh264 as 1.
    /// </summary>
    bool h265CapableDevice()
    {
        return false;
    }


    public void SettingsLoad()
    {

        // Setting Toggle.isOn raises its value-changed event, so this flag makes SettingsChange
        // and SelectLanguage2 return early until every control below is filled; it is cleared near
        // the end.
        globals.bSaveDisable = true;

        // Settings
        globals.iQuality = PlayerPrefs.GetInt("qualityh264", 999);
        // The H.264 toggle is locked here, so the user cannot change it; its state comes only from
        // the stored pref.
        tglQualityH264.interactable = false;
        // Haetaan onko laitteella jo yhtään tallennettuna settingsejä
        if (999 == globals.iQuality) {
            if (h265CapableDevice())
                PlayerPrefs.SetInt("qualityh264", 0);
            else
                PlayerPrefs.SetInt("qualityh264", 1);

            PlayerPrefs.SetInt("quality", 2);
        }


        // Lataus
        if (PlayerPrefs.GetInt("music", 1) == 0) {
            // Off
            tglMusic.isOn = false;
            globals.bMusic= false;
        }
        else {
            // On
            tglMusic.isOn = true;
            globals.bMusic = true;
        }
        // After first-run seeding this reads 1, so the toggle is turned on and bQualityH264 is
        // true.
        if (PlayerPrefs.GetInt("qualityh264", 0) == 0) {
            // Off
            tglQualityH264.isOn = false;
            globals.bQualityH264 = false;
        } else {
            // On
            tglQualityH264.isOn = true;
            globals.bQualityH264 = true;
        }
        // Quality codes are 1 high, 2 medium, 3 low; a missing key falls back to 2, and any other
        // stored value leaves all three quality toggles as they were.
        globals.iQuality = PlayerPrefs.GetInt("quality", 999);
        if (999 == globals.iQuality)
            globals.iQuality = 2; // Keskitaso default videoihin
        if (1 == globals.iQuality)
            tglQualityHigh.isOn = true;
        if (2 == globals.iQuality)
            tglQualityMedium.isOn = true;
        if (3 == globals.iQuality)
            tglQualityLow.isOn = true;

        // Language codes 1 to 4 select Fi, En, Se and Ru; every toggle is written, so exactly one
        // ends on, or none for an unknown code.
        if (1 == globals.iSettingsLanguage)
            tglLanguageFi.isOn = true;
        else
            tglLanguageFi.isOn = false;
        if (2 == globals.iSettingsLanguage)
            tglLanguageEn.isOn = true;
        else
            tglLanguageEn.isOn = false;
        if (3 == globals.iSettingsLanguage)
            tglLanguageSe.isOn = true;
        else
            tglLanguageSe.isOn = false;
        if (4 == globals.iSettingsLanguage)
            tglLanguageRu.isOn = true;
        else
            tglLanguageRu.isOn = false;

        // Timing codes 30, 45, 60, 75, 90 and 120 select their preset toggles, 0 selects Off and
        // 99999 selects Own; any other value turns every timing toggle off.
        if (30 == globals.iSettingsTiming)
            tglTiming30.isOn = true;
        else
            tglTiming30.isOn = false;
        if (45 == globals.iSettingsTiming)
            tglTiming45.isOn = true;
        else
            tglTiming45 .isOn = false;
        if (60 == globals.iSettingsTiming)
            tglTiming60.isOn = true;
        else
            tglTiming60.isOn = false;
        if (75 == globals.iSettingsTiming)
            tglTiming75.isOn = true;
        else
            tglTiming75.isOn = false;
        if (90 == globals.iSettingsTiming)
            tglTiming90.isOn = true;
        else
            tglTiming90.isOn = false;
        if (120 == globals.iSettingsTiming)
            tglTiming120.isOn = true;
        else
            tglTiming120.isOn = false;
        if (0 == globals.iSettingsTiming)
            tglTimingOff.isOn = true;
        else
            tglTimingOff.isOn = false;
        if (99999 == globals.iSettingsTiming)
            tglTimingOwn.isOn = true;
        else
            tglTimingOwn.isOn = false;

        // The own-times panel is shown only when the Own timing is selected.
        if (tglTimingOwn.isOn)
            goOwnTimes.SetActive(true);
        else
            goOwnTimes.SetActive(false);

        // Random mode 1 selects favourites and 2 selects groups; any other value leaves both
        // toggles off.
        if (1 == globals.iRandomSettings)
            tglRandomFav.isOn = true;
        else
            tglRandomFav.isOn = false;
        if (2 == globals.iRandomSettings)
            tglRandomGroups.isOn = true;
        else
            tglRandomGroups.isOn = false;

        // Day N is bit N-1 of the mask; for example mask 5 (1 + 4) turns on Day1 and Day3 and
        // turns the other five off.
        if ((globals.iSettingsDayMask & 1) > 0)
            tglTimingDay1.isOn = true;
        else
            tglTimingDay1.isOn = false;
        if ((globals.iSettingsDayMask & 2) > 0)
            tglTimingDay2.isOn = true;
        else
            tglTimingDay2.isOn = false;
        if ((globals.iSettingsDayMask & 4) > 0)
            tglTimingDay3.isOn = true;
        else
            tglTimingDay3.isOn = false;
        if ((globals.iSettingsDayMask & 8) > 0)
            tglTimingDay4.isOn = true;
        else
            tglTimingDay4.isOn = false;
        if ((globals.iSettingsDayMask & 16) > 0)
            tglTimingDay5.isOn = true;
        else
            tglTimingDay5.isOn = false;
        if ((globals.iSettingsDayMask & 32) > 0)
            tglTimingDay6.isOn = true;
        else
            tglTimingDay6.isOn = false;
        if ((globals.iSettingsDayMask & 64) > 0)
            tglTimingDay7.isOn = true;
        else
            tglTimingDay7.isOn = false;

        // Group N is bit N-1 of a 15-bit mask; for example 1024 turns on only group 11.
        if ((globals.iSettingsRandomGroups & 1) > 0)
            tglRandomGroup1.isOn = true;
        else
            tglRandomGroup1.isOn = false;
        if ((globals.iSettingsRandomGroups & 2) > 0)
            tglRandomGroup2.isOn = true;
        else
            tglRandomGroup2.isOn = false;
        if ((globals.iSettingsRandomGroups & 4) > 0)
            tglRandomGroup3.isOn = true;
        else
            tglRandomGroup3.isOn = false;
        if ((globals.iSettingsRandomGroups & 8) > 0)
            tglRandomGroup4.isOn = true;
        else
            tglRandomGroup4.isOn = false;
        if ((globals.iSettingsRandomGroups & 16) > 0)
            tglRandomGroup5.isOn = true;
        else
            tglRandomGroup5.isOn = false;
        if ((globals.iSettingsRandomGroups & 32) > 0)
            tglRandomGroup6.isOn = true;
        else
            tglRandomGroup6.isOn = false;
        if ((globals.iSettingsRandomGroups & 64) > 0)
            tglRandomGroup7.isOn = true;
        else
            tglRandomGroup7.isOn = false;
        if ((globals.iSettingsRandomGroups & 128) > 0)
            tglRandomGroup8.isOn = true;
        else
            tglRandomGroup8.isOn = false;
        if ((globals.iSettingsRandomGroups & 256) > 0)
            tglRandomGroup9.isOn = true;
        else
            tglRandomGroup9.isOn = false;
        if ((globals.iSettingsRandomGroups & 512) > 0)
            tglRandomGroup10.isOn = true;
        else
            tglRandomGroup10.isOn = false;
        if ((globals.iSettingsRandomGroups & 1024) > 0)
            tglRandomGroup11.isOn = true;
        else
            tglRandomGroup11.isOn = false;
        if ((globals.iSettingsRandomGroups & 2048) > 0)
            tglRandomGroup12.isOn = true;
        else
            tglRandomGroup12.isOn = false;
        if ((globals.iSettingsRandomGroups & 4096) > 0)
            tglRandomGroup13.isOn = true;
        else
            tglRandomGroup13.isOn = false;
        if ((globals.iSettingsRandomGroups & 8192) > 0)
            tglRandomGroup14.isOn = true;
        else
            tglRandomGroup14.isOn = false;
        if ((globals.iSettingsRandomGroups & 16384) > 0)
            tglRandomGroup15.isOn = true;
        else
            tglRandomGroup15.isOn = false;

        // Own time N is enabled by bit N-1 of an 8-bit mask, the same layout SettingsChange
        // builds.
        if ((globals.iSettingsTimingOwn & 1) > 0)
            tglTimingOwn1.isOn = true;
        else
            tglTimingOwn1.isOn = false;
        if ((globals.iSettingsTimingOwn & 2) > 0)
            tglTimingOwn2.isOn = true;
        else
            tglTimingOwn2.isOn = false;
        if ((globals.iSettingsTimingOwn & 4) > 0)
            tglTimingOwn3.isOn = true;
        else
            tglTimingOwn3.isOn = false;
        if ((globals.iSettingsTimingOwn & 8) > 0)
            tglTimingOwn4.isOn = true;
        else
            tglTimingOwn4.isOn = false;
        if ((globals.iSettingsTimingOwn & 16) > 0)
            tglTimingOwn5.isOn = true;
        else
            tglTimingOwn5.isOn = false;
        if ((globals.iSettingsTimingOwn & 32) > 0)
            tglTimingOwn6.isOn = true;
        else
            tglTimingOwn6.isOn = false;
        if ((globals.iSettingsTimingOwn & 64) > 0)
            tglTimingOwn7.isOn = true;
        else
            tglTimingOwn7.isOn = false;
        if ((globals.iSettingsTimingOwn & 128) > 0)
            tglTimingOwn8.isOn = true;
        else
            tglTimingOwn8.isOn = false;

        // Stored strings are copied into the fields as they are; on the way back SettingsChange
        // keeps only text that passes TimeValidate.
        txtTimingOwn1.text = globals.sSettingsOwnTime1;
        txtTimingOwn2.text = globals.sSettingsOwnTime2;
        txtTimingOwn3.text = globals.sSettingsOwnTime3;
        txtTimingOwn4.text = globals.sSettingsOwnTime4;
        txtTimingOwn5.text = globals.sSettingsOwnTime5;
        txtTimingOwn6.text = globals.sSettingsOwnTime6;
        txtTimingOwn7.text = globals.sSettingsOwnTime7;
        txtTimingOwn8.text = globals.sSettingsOwnTime8;

        txtTimingBegin.text = globals.sSettingsTimingBegin;
        txtTimingEnd.text = globals.sSettingsTimingEnd;

        txtLic.text = globals.sSettingsLicCode;

        // Email
        txtEmail.text = PlayerPrefs.GetString("email", "");

        // The random pool is rebuilt once the globals are settled, as SettingsChange also does
        // after writing them.
        globals.initRandomPool();

        // Handlers are re-enabled only after every control holds its loaded value.
        globals.bSaveDisable = false;

        globals.bSettingsLoaded = true;

    }

    /// <summary>
    /// Copies every control back into globals; it does nothing unless the program is in the
    /// settings state and no load is in progress. Music and quality go to PlayerPrefs immediately,
    /// everything else waits for the save requested through bSettingsNeedSave.
    /// </summary>
    public void SettingsChange()
    {
        int iQualityOriginal = 0;
        int iMusicOriginal = 0;

        if ((int)globals.programState.settings != globals.iProgramState)
            return;
        if (globals.bSaveDisable)
            return;

        // The stored values are read before anything is written so that a real change can be told
        // from a rewrite of the same value.
        int iQualityH264Original = PlayerPrefs.GetInt("qualityh264", 0);
        iQualityOriginal = PlayerPrefs.GetInt("quality", 999);
        iMusicOriginal = PlayerPrefs.GetInt("music", 1);

        if (tglMusic.isOn)  {
            globals.bMusic = true;
            PlayerPrefs.SetInt("music", 1);
        }
        else {
            globals.bMusic = false;
            PlayerPrefs.SetInt("music", 0);
        }

        // With H.264 on, the quality choice group is hidden; with it off, the group is shown.
        if (tglQualityH264.isOn)  {
            // 264
            goQuality.SetActive(false);
            globals.bQualityH264 = true;
        }
        else {
            //265
            goQuality.SetActive(true);
            globals.bQualityH264 = false;
        }

        // If no quality toggle is on, iQuality keeps its previous value; if several are on, the
        // last check wins, so Low beats Medium beats High.
        if (tglQualityHigh.isOn)
            globals.iQuality = 1;
        if (tglQualityMedium.isOn)
            globals.iQuality = 2;
        if (tglQualityLow.isOn)
            globals.iQuality = 3;

        if (globals.bQualityH264)
            PlayerPrefs.SetInt("qualityh264", 1);
        else
            PlayerPrefs.SetInt("qualityh264", 0);

        PlayerPrefs.SetInt("quality", globals.iQuality);

        // A change of codec or quality deletes downloaded media; for example quality going from 2
        // to 3 triggers removal, while rewriting 2 does not.
        if (iQualityH264Original != PlayerPrefs.GetInt("qualityh264", 0) || iQualityOriginal != PlayerPrefs.GetInt("quality", 999)) {
            globals.RemoveDownloadedMediaFiles();
        }

        // Turning music on or off also deletes downloaded media; the key was written just above,
        // so the 999 default is not reached here.
        if (iMusicOriginal != PlayerPrefs.GetInt("music", 999)) {
            // Musicissa vaihdettu ON/OFF
            globals.RemoveDownloadedMediaFiles();
        }

        // Own shows the own-times panel and hides the time scope, Off hides both, and any preset
        // hides own times and shows the time scope.
        if (tglTimingOwn.isOn)
        {
            goOwnTimes.SetActive(true);
            goTimeScope.SetActive(false);
        }
        else
        {
            goOwnTimes.SetActive(false);
            if (tglTimingOff.isOn)
                goTimeScope.SetActive(false);
            else
                goTimeScope.SetActive(true);
        }

        // Later checks overwrite earlier ones, and Own is checked last, so it wins over any
        // preset; with no timing toggle on, iSettingsTiming keeps its previous value.
        if (tglTiming30.isOn)
            globals.iSettingsTiming = 30;
        if (tglTiming45.isOn)
            globals.iSettingsTiming = 45;
        if (tglTiming60.isOn)
            globals.iSettingsTiming = 60;
        if (tglTiming75.isOn)
            globals.iSettingsTiming = 75;
        if (tglTiming90.isOn)
            globals.iSettingsTiming = 90;
        if (tglTiming120.isOn)
            globals.iSettingsTiming = 120;
        if (tglTimingOff.isOn)
            globals.iSettingsTiming = 0;

        if (tglTimingOwn.isOn)
            globals.iSettingsTiming = 99999;

        // With neither random toggle on, iRandomSettings keeps its previous value; with both on,
        // groups wins.
        if (tglRandomFav.isOn)
            globals.iRandomSettings = 1;
        if (tglRandomGroups.isOn)
            globals.iRandomSettings = 2;

        // Each mask is rebuilt from zero and every toggle adds its own power of two, so Day2 and
        // Day7 on give 2 + 64 = 66, which the bit tests in SettingsLoad decode back to the same
        // toggles.
        globals.iSettingsDayMask = 0;
        if(tglTimingDay1.isOn)
            globals.iSettingsDayMask++;
        if (tglTimingDay2.isOn)
            globals.iSettingsDayMask+=2;
        if (tglTimingDay3.isOn)
            globals.iSettingsDayMask+=4;
        if (tglTimingDay4.isOn)
            globals.iSettingsDayMask+=8;
        if (tglTimingDay5.isOn)
            globals.iSettingsDayMask+=16;
        if (tglTimingDay6.isOn)
            globals.iSettingsDayMask+=32;
        if (tglTimingDay7.isOn)
            globals.iSettingsDayMask+=64;

        // All 15 groups on give 32767; none on gives 0.
        globals.iSettingsRandomGroups = 0;
        if (tglRandomGroup1.isOn)
            globals.iSettingsRandomGroups += 1;
        if (tglRandomGroup2.isOn)
            globals.iSettingsRandomGroups += 2;
        if (tglRandomGroup3.isOn)
            globals.iSettingsRandomGroups += 4;
        if (tglRandomGroup4.isOn)
            globals.iSettingsRandomGroups += 8;
        if (tglRandomGroup5.isOn)
            globals.iSettingsRandomGroups += 16;
        if (tglRandomGroup6.isOn)
            globals.iSettingsRandomGroups += 32;
        if (tglRandomGroup7.isOn)
            globals.iSettingsRandomGroups += 64;
        if (tglRandomGroup8.isOn)
            globals.iSettingsRandomGroups += 128;
        if (tglRandomGroup9.isOn)
            globals.iSettingsRandomGroups += 256;
        if (tglRandomGroup10.isOn)
            globals.iSettingsRandomGroups += 512;
        if (tglRandomGroup11.isOn)
            globals.iSettingsRandomGroups += 1024;
        if (tglRandomGroup12.isOn)
            globals.iSettingsRandomGroups += 2048;
        if (tglRandomGroup13.isOn)
            globals.iSettingsRandomGroups += 4096;
        if (tglRandomGroup14.isOn)
            globals.iSettingsRandomGroups += 8192;
        if (tglRandomGroup15.isOn)
            globals.iSettingsRandomGroups += 16384;

        // All eight own times on give 255.
        globals.iSettingsTimingOwn = 0;
        if (tglTimingOwn1.isOn)
            globals.iSettingsTimingOwn++;
        if (tglTimingOwn2.isOn)
            globals.iSettingsTimingOwn += 2;
        if (tglTimingOwn3.isOn)
            globals.iSettingsTimingOwn += 4;
        if (tglTimingOwn4.isOn)
            globals.iSettingsTimingOwn += 8;
        if (tglTimingOwn5.isOn)
            globals.iSettingsTimingOwn += 16;
        if (tglTimingOwn6.isOn)
            globals.iSettingsTimingOwn += 32;
        if (tglTimingOwn7.isOn)
            globals.iSettingsTimingOwn += 64;
        if (tglTimingOwn8.isOn)
            globals.iSettingsTimingOwn += 128;

        // Only text that passes TimeValidate replaces the stored time; invalid text stays in the
        // field while globals keep the previous value.
        if (objValidator.TimeValidate(txtTimingOwn1.text))
            globals.sSettingsOwnTime1 = txtTimingOwn1.text;
        if (objValidator.TimeValidate(txtTimingOwn2.text))
            globals.sSettingsOwnTime2 = txtTimingOwn2.text;
        if (objValidator.TimeValidate(txtTimingOwn3.text))
            globals.sSettingsOwnTime3 = txtTimingOwn3.text;
        if (objValidator.TimeValidate(txtTimingOwn4.text))
            globals.sSettingsOwnTime4 = txtTimingOwn4.text;
        if (objValidator.TimeValidate(txtTimingOwn5.text))
            globals.sSettingsOwnTime5 = txtTimingOwn5.text;
        if (objValidator.TimeValidate(txtTimingOwn6.text))
            globals.sSettingsOwnTime6 = txtTimingOwn6.text;
        if (objValidator.TimeValidate(txtTimingOwn7.text))
            globals.sSettingsOwnTime7 = txtTimingOwn7.text;
        if (objValidator.TimeValidate(txtTimingOwn8.text))
            globals.sSettingsOwnTime8 = txtTimingOwn8.text;

        if (objValidator.TimeValidate(txtTimingBegin.text))
            globals.sSettingsTimingBegin = txtTimingBegin.text;
        if (objValidator.TimeValidate(txtTimingEnd.text))
            globals.sSettingsTimingEnd = txtTimingEnd.text;

        // The random pool is rebuilt from the new settings before the save is requested.
        globals.initRandomPool();

        // Persisting is left to whoever reads this flag; while it is set, Update will not reload
        // the controls over these edits.
        globals.bSettingsNeedSave = true;

    }

    /// <summary>
    /// Sets the four language toggles from the current code and records it in iVisibleLanguage, so
    /// Update stops calling this until the language changes again.
    /// </summary>
    public void ShowLanguage()
    {
        if (1 == globals.iSettingsLanguage)
            tglLanguageFi.isOn = true;
        else
            tglLanguageFi.isOn = false;
        if (2 == globals.iSettingsLanguage)
            tglLanguageEn.isOn = true;
        else
            tglLanguageEn.isOn = false;
        if (3 == globals.iSettingsLanguage)
            tglLanguageSe.isOn = true;
        else
            tglLanguageSe.isOn = false;
        if (4 == globals.iSettingsLanguage)
            tglLanguageRu.isOn = true;
        else
            tglLanguageRu.isOn = false;

        iVisibleLanguage = globals.iSettingsLanguage;
    }

    /// <summary>
    /// Changing to a different language deletes downloaded media. The program state becomes 1 when
    /// an activation email is flagged or the licence is not ok, and 2 with the licence field
    /// refreshed when it is ok. Unlike SelectLanguage2, this ignores bSaveDisable and does not
    /// request a save.
    /// </summary>
    public void SelectLanguage(int iLanguage)
    {
        if (globals.iSettingsLanguage != iLanguage)
            globals.RemoveDownloadedMediaFiles();
        globals.iSettingsLanguage = iLanguage;
        if (globals.bActivationEmail)
        {
            globals.iProgramState = 1;
        }
        else
        {
            if (globals.bLicOk)
            {
                txtLic.text = globals.sSettingsLicCode;
                globals.iProgramState = 2;
            }
            else
                globals.iProgramState = 1;
        }
    }

    /// <summary>
    /// Language change made from the settings controls: ignored while SettingsLoad runs, deletes
    /// downloaded media on a real change and requests a save without touching the program state.
    /// </summary>
    public void SelectLanguage2(int iLanguage)
    {
        if (globals.bSaveDisable)
            return;
        if (globals.iSettingsLanguage != iLanguage)
            globals.RemoveDownloadedMediaFiles();
        globals.iSettingsLanguage = iLanguage;
        globals.bSettingsNeedSave = true;
    }
    public void LicFieldDisable()
    {
    }

    // Use this for initialization
    void Start()
    {

        // Reads the mode_hr pref into globals.iHrMode, 0 when the key is absent.
        globals.iHrMode = PlayerPrefs.GetInt("mode_hr", 0);

    }

    // Update is called once per frame
    void Update()
    {
        if (iVisibleLanguage != globals.iSettingsLanguage)
            ShowLanguage();

        // A reload waits while a save is pending so unsaved edits are not overwritten; the flag is
        // cleared only after the load has run.
        if (globals.bSettingsNeedLoad && !globals.bSettingsNeedSave)
        {
            SettingsLoad();
            globals.bSettingsNeedLoad = false;
        }

        // Favourites mode needs at least three favourites; with iFavCount 2, for example, the
        // favourites toggle is locked off and groups is forced on every frame.
        if (globals.iFavCount >= 3)
            tglRandomFav.interactable = true;
        else
        {
            tglRandomFav.interactable = false;
            tglRandomFav.isOn = false;
            tglRandomGroups.isOn = true;
        }
        // If both random toggles end up on, favourites is cleared so that groups wins.
        if(tglRandomGroups.isOn && tglRandomFav.isOn)
            tglRandomFav.isOn = false;
    }

}
